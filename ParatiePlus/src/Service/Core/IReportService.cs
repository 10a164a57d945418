/*
 * Declares a report generator for a DesignSection. GenerateReport returns a bool, while the
 * section builders, graph and table builders and text formatters each return report content as a
 * string, and SaveReport works from a temporary folder. Callers pass shared state by ref: four
 * counters named lev1 to lev4, image and table counters, and a list of image paths. Because these
 * are ref parameters, each call starts from whatever earlier calls left in them, so the order of
 * calls decides that state.
 */
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection.PortableExecutable;
using System.Windows;
using VerificationModule.Service;

namespace ParatiePlus.Service.Core
{
    public interface IReportService
    {
        /// <summary>
        /// This is the only method taking the section and options that has no ref state, and it
        /// returns a bool rather than content.
        /// </summary>
        bool GenerateReport(DesignSection designSection, ReportOptions reportOptions);
        /// <summary>
        /// Unlike the builders below, it takes a dateTime string and no image or table counter. It
        /// still receives the image path list and the four level counters by ref.
        /// </summary>
        string CreateContent(DesignSection designSection, string tempFolder, ref List<string> pathImageList, ReportOptions reportOptions, string dateTime, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        /// <summary>
        /// This builder and the three after it share one signature: section, temp folder, image
        /// path list, image and table counters, options and the level counters. Each one starts
        /// from the state the builder before it left behind.
        /// </summary>
        string CreateContentAnalysisNominal(DesignSection designSection, string tempFolder, ref List<string> pathImageList, ref int imageCount, ref int tableCount, ReportOptions reportOptions,ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        string CreateContentOtherDesignAssumptionSinteticDescription(DesignSection designSection, string tempFolder, ref List<string> imagePathList, ref int countImage, ref int countTable, ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        string CreateContentOtherDesignAssumptionExtendeedDescription(DesignSection designSection, string tempFolder, ref List<string> imagePathList, ref int countImage, ref int countTable, ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        string CreateContentVerificationOnDesignAssumption(DesignSection designSection, string tempFolder, ref List<string> imagePathList, ref int countImage, ref int countTable, ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        /// <summary>
        /// The heading and paragraph helpers take only text, so their signatures carry no counters
        /// or other shared state.
        /// </summary>
        string CreateTextWithTitleHeading(string text);
        string CreateTextWithHeading1(string text);
        string CreateTextWithHeading2(string text);
        string CreateTextWithHeading3(string text);
        string CreateTextWithHeading4(string text);
        string CreateTextParagraph(string text);
        /// <summary>
        /// force defaults to false when it is omitted.
        /// </summary>
        string CreateBreakPage(bool force = false);
        /// <summary>
        /// level defaults to 0 when it is omitted, and hp and style are passed as plain strings.
        /// </summary>
        string CreateTextWithStyle(string text, string hp, string style, int level = 0);
        /// <summary>
        /// Rows arrive as a non-generic ArrayList, so the signature does not fix what type each row
        /// is.
        /// </summary>
        string CreateTable(string tableName, ArrayList rows);
        string CreatePictureTable(string tableName, ArrayList rows);
        string CreateImage(string imgFileName, double width, double height);
        /// <summary>
        /// The descriptive builders take the level counters. Only the walls and stage builders also
        /// take a temp folder, an image counter and the image path list, because they are the ones
        /// that can add images.
        /// </summary>
        string CreateProjectDescription(ReportOptions reportOptions, string projectDescription, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        string CreateSoftwareDescription(ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        /// <summary>
        /// Only a table counter is passed here, under the name tabCount, beside the level counters.
        /// </summary>
        string CreateStratigraphySoilLayerDescription(DesignSection designSection, ref int tabCount, ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        string CreateWallsDescription(DesignSection designSection, ReportOptions reportOptions, string tempFolder, ref int imageCount,ref List<string> pathImageList, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        string CreateStageDescription(DesignSection designSection, ReportOptions reportOptions, string tempFolder, ref int tableCount, ref int imageCount, ref List<string> pathImageList, ref int lev1, ref int lev2, ref int lev3, ref int lev4);
        /// <summary>
        /// Apart from the section, this builder takes only the four level counters.
        /// </summary>
        string CreateSLSDDDescription(DesignSection designSection, ref int lev1, ref int lev2, ref int lev3, ref int lev4);

        /// <summary>
        /// The displacement and soil graphs take a ResultType, stage, assumption and wall, and
        /// carry only a table counter by ref.
        /// </summary>
        string CreateDisplacementGraph(ResultType type, Stage stage, DesignAssumption designAssumption, Wall wall, string imageFileName, string tempFolder, ReportOptions reportOptions, ref int tableCount);
        /// <summary>
        /// The wall graph also takes an extension string, an image counter and the path list, so it
        /// can add image entries the caller will see.
        /// </summary>
        string CreateWallGraph(ResultType type, Stage stage, DesignAssumption designAssumption, Wall wall, string imageFileName, string imageExtensionPNG, string tempFolder, ReportOptions reportOptions, ref int tableCount, ref int imageCount, ref List<string> pathImageList);
        string CreateSoilGraph(ResultType type, Stage stage, DesignAssumption designAssumption, Wall wall, string imageFileName, string tempFolder, ReportOptions reportOptions, ref int tableCount);
        /// <summary>
        /// The span graphs take no ResultType. Their inputs are the stage, assumption and wall,
        /// plus the same image state as the wall graph.
        /// </summary>
        string CreateSpanBucklingGraph(Stage stage, DesignAssumption designAssumption, Wall wall, string imageFileName, string imageExtensionPNG, string tempFolder, ReportOptions reportOptions, ref int tableCount, ref int imageCount, ref List<string> pathImageList);
        string CreateSpanLateralBucklingGraph(Stage stage, DesignAssumption designAssumption, Wall wall, string imageFileName, string imageExtensionPNG, string tempFolder, ReportOptions reportOptions, ref int tableCount, ref int imageCount, ref List<string> pathImageList);

        /// <summary>
        /// The tab builders pass only tableCount by ref, so any table numbering they do carries
        /// across calls.
        /// </summary>
        string CreateDisplacementTab(Stage stage, DesignAssumption designAssumption, Wall wall, ref int tableCount);
        string CreateBeamTab(Stage stage, DesignAssumption designAssumption, Wall wall, ref int tableCount);
        /// <summary>
        /// leftSide picks one side per call, so covering both sides takes two calls.
        /// </summary>
        string CreateSoilTab(Stage stage, DesignAssumption designAssumption, Wall wall, ref int tableCount, bool leftSide);
        /// <summary>
        /// The element tables take a BaseStructuralElement rather than a Wall, and the design
        /// section replaces the stage.
        /// </summary>
        string CreateWireTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement tieback, ref int tableCount);
        string CreateSlabTab(DesignSection designSection,  DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount);
        string CreateThrustTab(DesignSection designSection, DesignAssumption designAssumption, Wall wall, ref int tableCount, bool leftSide);
        string CreateELPLTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount);
        string CreateTrussTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount);
        string CreateCelaTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount);

        /// <summary>
        /// The envelope graph takes no DesignAssumption, while the two envelope tables do. All
        /// three take isNominal to choose between variants.
        /// </summary>
        string CreateDisplacementEnvelopeGraph(ResultType type, DesignSection designSection, Wall wall, string tempFolder, ReportOptions reportOptions, ref int imageCount, ref List<string> pathImageList, ref int tableCount, bool isNominal);
        string CreateDisplacementEnvelopeTable(ResultType trype, DesignSection designSection, DesignAssumption designAssumption, Wall wall, string tempFolder, ReportOptions reportOptions, ref int tableCount, bool isNominal);
        /// <summary>
        /// This table takes a BaseWallElement where its neighbours take a Wall.
        /// </summary>
        string CreateWallEnvelopeTable(ResultType type, DesignSection designSection, DesignAssumption designAssumption, BaseWallElement wallElement, string tempFolder, ReportOptions reportOptions, ref int tableCount, bool isNominal);

        string CreatePicturePreviewTable(string tableName, ArrayList rows);
        string CreateLogoImage(string imgFileName, double width, double height);

        /// <summary>
        /// Preview images take their own GraphicOptions alongside the report options, plus the
        /// table counter, image counter and path list.
        /// </summary>
        string CreatePreviewImages(GraphicOptions customGraphicOptions, DesignSection designSection, DesignAssumption designAssumption, Wall wall, string imageFileName, string tempFolder, ReportOptions reportOptions, ref int tableCount, ref List<string> pathImageList, ref int imageCount);
        string CreateCodeDetailsTab(DesignSection designSection, ref int tableCount);
     
        /// <summary>
        /// The summary and coefficient tables work on the whole design section and carry only the
        /// table counter.
        /// </summary>
        string CreateEnvelopeSummaryTab(DesignSection designSection, ReportOptions reportOptions, ref int tableCount);
        string CreateTiebackVerificationCoefficientTab(DesignSection designSection, ref int tableCount);

        /// <summary>
        /// The caller supplies two separate CaverResultService instances, named for the left and
        /// right wall envelopes, instead of the builder resolving them from the section.
        /// </summary>
        string CreateCaverEnvelopeGraph(ResultType type, DesignSection designSection, Wall wall, string imageFileName, string tempFolder, ReportOptions reportOptions, CaverResultService caverResultServiceForEnvelopeWallLeft, CaverResultService caverResultServiceForEnvelopeWallRight, ref int tableCount, ref List<string> pathImageList, ref int imageCount);

        /// <summary>
        /// The table counterpart takes the same two services but no image state or file name.
        /// </summary>
        string CreateCaverEnvelopeTab(ResultType type, DesignSection designSection, Wall wall, ReportOptions reportOptions, CaverResultService caverResultServiceForEnvelopeWallLeft, CaverResultService caverResultServiceForEnvelopeWallRight, ref int tableCount);

        /// <summary>
        /// The SteelWorld table takes no folder. The graph below it also takes a file name, a temp
        /// folder and the image state.
        /// </summary>
        string CreateSteelWorldEnvelopeTab(ResultType type, DesignSection designSection, Wall wall, ReportOptions reportOptions, ref int tableCount);
        string CreateSteelWorldEnvelopeGraph(ResultType type, DesignSection designSection, Wall wall, string imageFileName, string tempFolder, ReportOptions reportOptions, ref int tableCount, ref List<string> pathImageList, ref int imageCount);

        /// <summary>
        /// Each tuple pairs a wall, a side, an assumption and a stage with one double. Because the
        /// list has no key, it can hold several entries for the same wall.
        /// </summary>
        string CreateThrustEnvelopeTab(string title, DesignSection designSection, List<Tuple<Wall, Side, DesignAssumption, Stage, double>> listRatio, ref int tableCount);
        /// <summary>
        /// The dictionary is keyed by element, so it holds at most one assumption, stage and value
        /// per element. resultType and uom are plain strings.
        /// </summary>
        string CreateStructuralElementSummaryTab(DesignSection designSection, Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> list, ref int tableCount, string resultType, string uom);

        /// <summary>
        /// The verification tables take a single DesignAssumption and carry only the table counter.
        /// </summary>
        string CreateTiebackVerificationTab(DesignSection designSection, DesignAssumption designAssumption, ref int tableCount);
        string CreateTrussVerificationTab(DesignSection designSection, DesignAssumption designAssumption, ref int tableCount);
        string CreateWalerVerificationTab(DesignSection designSection,  DesignAssumption designAssumption,  ref int tableCount);
        /// <summary>
        /// SaveReport receives the same temp folder the builders write images into, and returns a
        /// string.
        /// </summary>
        string SaveReport(string tempFolder);
      
    }
}
