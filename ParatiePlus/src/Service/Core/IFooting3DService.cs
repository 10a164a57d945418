/*
 * Declares the contract for 3D footings, which, unlike fixed supports, are added together with a
 * DesignSection and can be mapped back to it. Besides adding, deleting, lookup, listing and
 * default creation, it exposes a footing's surface elevation for a given stage. It also offers
 * create, modify and delete calls for the footing's stage-dependent data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface IFooting3DService
    {
        void AddFooting3D(Footing3D footing3D, DesignSection designSection);

        void DeleteFooting3D(Footing3D footing3D);

        Footing3D GetFooting3DById(int id);

        List<Footing3D> GetAllFootings3DInProject();

        List<Footing3D> GetAllFootings3DByStage(Stage stage);

        Footing3D CreateDefaultFooting3D();

        DesignSection GetDesignSectionByFooting3D(Footing3D footing3D);

        void ModifyFooting3D(Footing3D footing3D);

        PhysicalLength GetZSurface(Footing3D footing3D, Stage stage);

        void ModifyFooting3DStageDependentData(Footing3D footing3D, Dictionary<Stage, Footing3DStageDependentData> data);

        void CreateFooting3DStageDependentData(Stage stage, Footing3D footing3D);

        void DeleteFooting3DStageDependentData(Footing3D footing3D);
    }
}
