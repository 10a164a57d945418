/*
 * Computes screen geometry for a waler attached to a support element. getWalerShape turns the
 * waler's cross-section into a closed outline of screen points, and getWalerRebarsAndStirrups
 * produces bar circles and stirrup lines for rectangular sections. Both work in model coordinates
 * relative to a start point: each local offset is rotated by the waler angle, added to the running
 * point, and converted through the figure's GeometryInfo. addBarShapes finds up to two walers on a
 * strut, spring, raker or tieback figure and passes each to getWalerRebarsAndStirrups. A running
 * index count is shared with figure.ShapeList, so shapes already in the list are reused in place
 * and only new ones are appended.
 */
using QuaveVia;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using static QuaveVia.PeldeRo_Formulas;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Holds only static helpers and keeps no state between calls apart from the logger.
    /// </summary>
    public class WalerPoints
    {
        /// <summary>
        /// Used only for the debug line at the end of addBarShapes.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(WalerPoints));
        /// <summary>
        /// Builds the outline as a chain of relative steps. p starts at start, and each step is a
        /// local (x, z) offset rotated by angle and added to p; every point reached is converted to
        /// screen space and appended. Each section path ends back at start, and start is then
        /// appended once more, so the list begins and ends at the same point.
        /// </summary>
        public static PointCollection getWalerShape(Waler waler, PointXZ start, BaseFigure bf)
        {
            PhysicalAngle angle = waler.Angle;
            // A strut can carry two walers. When this one is only the strut's SecondWaler, a fixed
            // 180-degree angle replaces waler.Angle, so its outline is laid out the opposite way
            // from its start point. Walers of any other owner keep their own angle.
            if (waler.StructuralElement is Strut str && str.Waler != waler && str.SecondWaler == waler)
            {
                angle = new PhysicalAngle(180);
            }

            // web and flan read different properties per branch: Width and Height for rectangular
            // sections, and the profile's Bf and D for steel profiles.
            double web = 0.0, flan = 0.0;
            PointXZ p = new(start);
            PointCollection P = new();
            // The first point is start itself, before any offset.
            P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
            if (waler.Section != null)
            {
                // The rectangle has one side on start and is centred on it across z. The path goes
                // half the Height in -z, the Width in x, the full Height in +z, back by the Width,
                // and half the Height again. For Width 0.4 and Height 0.6 the local corners are
                // (0,-0.3), (0.4,-0.3), (0.4,0.3), (0,0.3) and then (0,0).
                if (waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
                {
                    web = waler.Section.Width.Value.Value;
                    flan = waler.Section.Height.Value.Value;
                    p += Rotate(angle, new PointXZ(0, -flan / 2));
                    P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                    p += Rotate(angle, new PointXZ(web, 0)); //Primo Punto 
                    P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                    p += Rotate(angle, new PointXZ(0, flan));
                    P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                    p += Rotate(angle, new PointXZ(-web, 0));
                    P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                    p += Rotate(angle, new PointXZ(0, -flan / 2));
                    P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                }
                else
                {
                    // In the profile branches, D runs along local x and Bf across it in z. Tf is
                    // always stepped along x, and Tw is subtracted from Bf across z, as the
                    // offsets below show.
                    web = waler.Section.SteelProfile.Bf.Value.Value;
                    flan = waler.Section.SteelProfile.D.Value.Value;
                    var TfValue = waler.Section.SteelProfile.Tf.Value.Value;
                    var TwValue = waler.Section.SteelProfile.Tw.Value.Value;

                    // Traces two outlines that share the local line z = 0 from x = 0 to D. The
                    // first spans z from -Bf to 0 with its inner edge at z = -Tw and ends at
                    // (D,0). The path then runs back to start and out to (D,0) again. From there
                    // it traces the second outline, mirrored in z from 0 to Bf with its inner edge
                    // at z = Tw, and closes at start.
                    if (waler.Section.WalerSectionType == WalerSectionTypeEnum.CC)
                    {
                        //primo punto in alto
                        p += Rotate(angle, new PointXZ(0, -web));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(TfValue, 0));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(0, web - TwValue));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(flan - 2 * TfValue, 0));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(0, -(web - TwValue)));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(TfValue, 0));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(0, web));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));

                        //secondo punto in basso
                        p += Rotate(angle, new PointXZ(-flan, 0));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(flan, 0));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(0, web));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(-TfValue, 0));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(0, -(web - TwValue)));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(-(flan - 2 * TfValue), 0));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(0, web - TwValue));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(-TfValue, 0));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                        p += Rotate(angle, new PointXZ(0, -web));
                        P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                    }
                    else
                    {
                        // Section types other than H and HH have no case here, so for them the
                        // outline is just start twice.
                        switch (waler.Section.WalerSectionType)
                        {
                            // One profile centred on start across z. End parts of thickness Tf lie
                            // at x from 0 to Tf and from D-Tf to D and span z = ±Bf/2. They are
                            // joined by a middle part between z = ±Tw/2. For D 0.3, Bf 0.3, Tf
                            // 0.02 and Tw 0.01, the second point is (0,-0.15), the third
                            // (0.02,-0.15) and the fourth (0.02,-0.005).
                            case WalerSectionTypeEnum.H:
                                p += Rotate(angle, new PointXZ(0, -web / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, (web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(flan - 2 * TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, -(web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, web));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(-TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, -(web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(-(flan - 2 * TfValue), 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, (web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(-TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, -web / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                break; 
                            // Two such profiles side by side: one over z from -Bf to 0 and one
                            // from 0 to Bf. Each has its middle part centred in its own half, so
                            // the facing edges sit at z = -(Bf-Tw)/2 and (Bf-Tw)/2.
                            case WalerSectionTypeEnum.HH:
                                //primo punto in alto
                                p += Rotate(angle, new PointXZ(0, -web));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, (web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(flan - 2 * TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, -(web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, web));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));

                                //secondo punto in basso
                                p += Rotate(angle, new PointXZ(-TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, -(web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(-(flan - 2 * TfValue), 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, web - TwValue));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(flan - 2 * TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, -(web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, web));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(-TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, -(web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(-(flan - 2 * TfValue), 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, (web - TwValue) / 2));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(-TfValue, 0));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                p += Rotate(angle, new PointXZ(0, -web));
                                P.Add(bf.GeometryInfo.PointXZPtoPointS(p));
                                break;
                        }

                    }
                }
                // This sits inside the Section check, so a waler without a section yields a single
                // point rather than two.
                P.Add(bf.GeometryInfo.PointXZPtoPointS(start));
            }

            return P;
        }

        /// <summary>
        /// Returns shapes in a fixed order that matches bf.ShapeList indices starting at count.
        /// First come two ellipses per bar pair, alternating between the two rows. Then come two
        /// lines parallel to local z, and finally one line per stirrup. Where bf.ShapeList already
        /// has a shape at an index, that shape is updated in place; otherwise a new one is created,
        /// and the caller decides what to append. A null or non-rectangular section gives an empty
        /// list.
        /// </summary>
        public static List<Shape> getWalerRebarsAndStirrups(Waler waler, PointXZ start, BaseFigure bf, int count)
        {
            //Lista da restituire
            List<Shape> shapes = new List<Shape>();

            if (waler.Section != null && waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
            {
                PhysicalAngle angle = waler.Angle;
                // Same rule as in getWalerShape, so the bars and stirrups line up with the outline
                // drawn for a strut's SecondWaler.
                if (waler.StructuralElement is Strut str && str.Waler != waler && str.SecondWaler == waler)
                {
                    angle = new PhysicalAngle(180);
                }
                    
                double web = 0.0, flan = 0.0;
                PointXZ p = new(start);
                // offset counts the bar ellipses produced, so stirrup lines start at index count +
                // offset. It stays 0 when no bars are drawn.
                int offset = 0;
                if (waler.Section != null)
                {
                    //Recupero delle dimensioni della sezione
                    web = waler.Section.Width.Value.Value;
                    flan = waler.Section.Height.Value.Value;

                    //disegno barre armatura longitudinale della sezione
                    if (waler.Section.RebarNumber != null)
                    {
                        // Bars are drawn only when the number, diameter and cover are all present
                        // and, as checked below, all non-zero.
                        if (waler.Section.RebarNumber.Value != null && waler.Section.RebarDiameter != null && waler.Section.RebarDiameter.Diameter != null)
                        {
                            if (waler.Section.RebarDiameter.Diameter.Value != null && waler.Section.RebarCover != null)
                            {
                                if (waler.Section.RebarCover.Value != null)
                                {
                                    // The cast to int drops any fractional part of the stored bar
                                    // number.
                                    int RebarNumber = (int)waler.Section.RebarNumber.Value.Value;
                                    double RebarDiameter = waler.Section.RebarDiameter.Diameter.Value.Value;
                                    double RebarCover = waler.Section.RebarCover.Value.Value;
                                    if (RebarNumber != 0 && RebarDiameter != 0 && RebarCover != 0)
                                    {
                                        PointXZ pr1 = null;
                                        PointXZ pr2 = null;
                                        PointXZ p2 = null;
                                        // With a single bar per row, each bar sits at local z = 0,
                                        // Cover in from each face. p2 stays null, so the loop runs
                                        // once and never advances the points.
                                        if (RebarNumber == 1)
                                        {
                                            pr1 = (start + Rotate(angle, new PointXZ(RebarCover, 0)));
                                            pr2 = (start + Rotate(angle, new PointXZ(web - RebarCover, 0)));
                                        }
                                        else
                                        {
                                            // With several bars, pr1 and pr2 first mark the two
                                            // ends of the row at x = Cover, each Cover in from its
                                            // face. The step p2 then splits that span into
                                            // RebarNumber - 1 gaps. For Height 0.6, Cover 0.05 and
                                            // 3 bars, the local z positions are -0.25, 0 and 0.25.
                                            pr1 = (start + Rotate(angle, new PointXZ(RebarCover, -flan / 2 + RebarCover)));
                                            pr2 = (start + Rotate(angle, new PointXZ(RebarCover, flan / 2 - RebarCover)));
                                            p2 = (pr2 - pr1) / (RebarNumber - 1);
                                            // pr2 is then reused as the first bar of the other row
                                            // at x = Width - Cover, and the same step moves it
                                            // along.
                                            pr2 = (start + Rotate(angle, new PointXZ(web - RebarCover, -flan / 2 + RebarCover)));
                                        }

                                        // The diameter is scaled to screen units with PUXS and
                                        // used for both width and height, so each bar is drawn as
                                        // a circle.
                                        double d = RebarDiameter * bf.GeometryInfo.PUXS;
                                        double h = d;
                                        // Canvas.SetLeft and SetTop place the ellipse's top-left
                                        // corner, so half the diameter is subtracted to centre it
                                        // on the bar point.
                                        double off = d / 2;
                                        for (int i = 0; i < RebarNumber; i++)
                                        {
                                            // Index count + 2i holds the bar of the first row and
                                            // count + 2i + 1 the bar of the second row, so the two
                                            // rows interleave in the list.
                                            Shape s1 = (bf.ShapeList.Count > (count + (2 * i))) ? bf.ShapeList[count + (2 * i)] as Ellipse : new Ellipse(); ;
                                            s1.Width = d;
                                            s1.Height = h;
                                            Canvas.SetLeft(s1, bf.GeometryInfo.XPtoXS(pr1.X.Value.Value) - off);
                                            Canvas.SetTop(s1, bf.GeometryInfo.ZPtoYS(pr1.Z.Value.Value) - off);
                                            if (p2 != null)
                                                pr1 += p2;
                                            s1.Fill = new SolidColorBrush(Colors.Salmon);
                                            shapes.Add(s1);

                                            Shape s2 = (bf.ShapeList.Count > (count + (2 * i) + 1)) ? bf.ShapeList[count + (2 * i) + 1] as Ellipse : new Ellipse(); ;
                                            s2.Width = d;
                                            s2.Height = h;
                                            Canvas.SetLeft(s2, bf.GeometryInfo.XPtoXS(pr2.X.Value.Value) - off);
                                            Canvas.SetTop(s2, bf.GeometryInfo.ZPtoYS(pr2.Z.Value.Value) - off);
                                            if (p2 != null)
                                                pr2 += p2;
                                            s2.Fill = new SolidColorBrush(Colors.Salmon);
                                            shapes.Add(s2);
                                        }
                                        // The stirrup lines below use this offset to start right
                                        // after the last bar ellipse.
                                        offset = 2 * RebarNumber;
                                    }
                                }
                            }
                        }
                    }

                    //disegno barre armatura trasversale della sezione
                    if (waler.Section.StirrupsDiameter != null && waler.Section.StirrupsDiameter.Diameter != null)
                    {
                        if (waler.Section.StirrupsDiameter.Diameter.Value != null)
                        {
                            // Stirrups are drawn only with a non-zero diameter. The cover and
                            // number are then read directly.
                            if (waler.Section.StirrupsDiameter.Diameter.Value.Value != 0)
                            {
                                double RebarWireDiameter = waler.Section.StirrupsDiameter.Diameter.Value.Value;
                                double RebarWireCover = waler.Section.StirrupsCover.Value.Value;
                                // Lines are drawn on the stirrup's axis, half a diameter further
                                // in than the cover: a cover of 0.04 and a diameter of 0.02 give
                                // 0.05.
                                double RebarWireAxisCover = RebarWireCover + RebarWireDiameter / 2;
                                int RebarWireNumber = (int)waler.Section.StirrupsNumber.Value.Value;
                                // At least two stirrup lines are required, because the spacing
                                // below divides by RebarWireNumber - 1.
                                if (RebarWireDiameter != 0 && RebarWireAxisCover != 0 && RebarWireNumber >= 2)
                                {
                                    PointXZ p1 = null;
                                    PointXZ p2 = null;
                                    PointXZ pp = null;
                                    Line l;
                                    // Base index for the stirrup lines, placed after any bar
                                    // ellipses of this waler.
                                    int count1 = count + offset;
                                    // Line thickness is scaled with PUZS, while the bar circles
                                    // use PUXS.
                                    double strokeThickness = RebarWireDiameter*bf.GeometryInfo.PUZS;
                                    // The first line runs parallel to local z at x = axis cover,
                                    // from z = -Height/2 + cover to Height/2 - cover.
                                    p1 = (start + Rotate(angle, new PointXZ(RebarWireAxisCover, -flan / 2 + RebarWireCover)));
                                    p2 = (start + Rotate(angle, new PointXZ(RebarWireAxisCover, flan / 2 - RebarWireCover)));
                                    l = (bf.ShapeList.Count > (count1)) ? bf.ShapeList[count1] as Line : new Line();
                                    l.X1 = bf.GeometryInfo.XPtoXS(p1.X.Value.Value);
                                    l.Y1 = bf.GeometryInfo.ZPtoYS(p1.Z.Value.Value);
                                    l.X2 = bf.GeometryInfo.XPtoXS(p2.X.Value.Value);
                                    l.Y2 = bf.GeometryInfo.ZPtoYS(p2.Z.Value.Value);
                                    l.Stroke = Brushes.Salmon;
                                    l.StrokeThickness = strokeThickness;
                                    shapes.Add(l);
                                    // The second line mirrors the first at x = Width - axis cover
                                    // and takes the next index.
                                    p1 = (start + Rotate(angle, new PointXZ(web - RebarWireAxisCover, -flan / 2 + RebarWireCover)));
                                    p2 = (start + Rotate(angle, new PointXZ(web - RebarWireAxisCover, flan / 2 - RebarWireCover)));
                                    l = (bf.ShapeList.Count > (count1 + 1)) ? bf.ShapeList[count1 + 1] as Line : new Line();
                                    l.X1 = bf.GeometryInfo.XPtoXS(p1.X.Value.Value);
                                    l.Y1 = bf.GeometryInfo.ZPtoYS(p1.Z.Value.Value);
                                    l.X2 = bf.GeometryInfo.XPtoXS(p2.X.Value.Value);
                                    l.Y2 = bf.GeometryInfo.ZPtoYS(p2.Z.Value.Value);
                                    l.Stroke = Brushes.Salmon;
                                    l.StrokeThickness = strokeThickness;
                                    shapes.Add(l);
                                    // The remaining lines run parallel to local x, from x = cover
                                    // to Width - cover, and are spaced evenly in z between the
                                    // axis covers. With Height 0.6, an axis cover of 0.05 and 3
                                    // lines, they sit at z = -0.25, 0 and 0.25.
                                    p1 = (start + Rotate(angle, new PointXZ(RebarWireCover, -flan / 2 + RebarWireAxisCover)));
                                    p2 = (start + Rotate(angle, new PointXZ(RebarWireCover, flan / 2 - RebarWireAxisCover)));
                                    pp = (p2 - p1) / (RebarWireNumber - 1);
                                    // p2 is reused as the far end of the first of these lines, and
                                    // pp moves both ends together.
                                    p2 = (start + Rotate(angle, new PointXZ(web - RebarWireCover, -flan / 2 + RebarWireAxisCover)));
                                    for (int i = 0; i < RebarWireNumber; i++)
                                    {
                                        // These lines occupy indices count1 + 2 onward, after the
                                        // two lines parallel to z.
                                        l = (bf.ShapeList.Count > (count1 + 2 + i)) ? bf.ShapeList[count1 + 2 + i] as Line : new Line();
                                        l.X1 = bf.GeometryInfo.XPtoXS(p1.X.Value.Value);
                                        l.Y1 = bf.GeometryInfo.ZPtoYS(p1.Z.Value.Value);
                                        l.X2 = bf.GeometryInfo.XPtoXS(p2.X.Value.Value);
                                        l.Y2 = bf.GeometryInfo.ZPtoYS(p2.Z.Value.Value);
                                        l.Stroke = Brushes.Salmon;
                                        l.StrokeThickness = strokeThickness;
                                        shapes.Add(l);
                                        p1 += pp;
                                        p2 += pp;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return shapes;
        }

        /// <summary>
        /// Adds bar and stirrup shapes for a support figure's walers to figure.ShapeList, starting
        /// at index count. A strut can carry a left and a right waler; a spring, raker or tieback
        /// has at most one. Strut walers are placed at their own X and Z, while the other walers
        /// are placed at the support's X and Z.
        /// </summary>
        public static void addBarShapes(BaseFigure figure, int count)
        {
            Waler? el1 = null;
            Waler? el2 = null;
            PointXZ? p1 = null;
            PointXZ? p2 = null;
            bool hasWaler1 = false;
            bool hasWaler2 = false;
            // Any other figure type sets no waler flag, and the call then only logs.
            if (figure is StrutFigure)
            {
                // ModelObject may be in its transfer-object form or its model form; either is read
                // through a Strut variable.
                Strut strut = (figure.ModelObject is ITransferObject) ? (figure.ModelObject as StrutTO) : (figure.ModelObject as Strut);
                if (strut.HasLeftWaler)
                {
                    hasWaler1 = true;
                    el1 = strut.Waler;
                    p1 = new PointXZ(strut.Waler.X, strut.Waler.Z);
                }
                // The right waler is stored as the second one, which getWalerRebarsAndStirrups
                // lays out with the 180-degree angle.
                if (strut.HasRightWaler)
                {
                    hasWaler2 = true;
                    el2 = strut.SecondWaler;
                    p2 = new PointXZ(strut.SecondWaler.X, strut.SecondWaler.Z);
                }

            }
            else if (figure is SpringFigure)
            {
                // The spring, raker and tieback branches follow the same transfer-object-or-model
                // pattern as the strut branch.
                Spring spring = (figure.ModelObject is ITransferObject) ? (figure.ModelObject as SpringTO) : (figure.ModelObject as Spring);
                if (spring.HasWaler)
                {
                    hasWaler1 = true;
                    el1 = spring.Waler;
                    p1 = new PointXZ(spring.X, spring.Z);
                }
            }
            else if (figure is RakerFigure)
            {
                Raker raker = (figure.ModelObject is ITransferObject) ? (figure.ModelObject as RakerTO) : (figure.ModelObject as Raker);
                if (raker.HasWaler)
                {
                    hasWaler1 = true;
                    el1 = raker.Waler;
                    p1 = new PointXZ(raker.X, raker.Z);
                }
            }
            else if (figure is TieBackFigure)
            {
                TieBack tieback = (figure.ModelObject is ITransferObject) ? (figure.ModelObject as TieBackTO) : (figure.ModelObject as TieBack);
                if (tieback.HasWaler)
                {
                    hasWaler1 = true;
                    el1 = tieback.Waler;
                    p1 = new PointXZ(tieback.X, tieback.Z);
                }
            }
            // The pattern match also skips a null waler even when its flag is set.
            if (hasWaler1 && el1 is Waler w1)
            {
                //Lista da restituire
                List<Shape> shapes = WalerPoints.getWalerRebarsAndStirrups(w1, p1, figure, count);
                for (int i = 0; i < shapes.Count; i++)
                {
                    // A shape is appended only when its index is exactly the next free slot.
                    // Shapes at indices already in the list were updated in place by
                    // getWalerRebarsAndStirrups and need no adding.
                    if (figure.ShapeList.Count == count + i)
                        figure.ShapeList.Add(shapes[i]);
                }
                // Advancing count places the second waler's shapes directly after the first
                // waler's.
                count += shapes.Count;
            }
            // This is reached only for a strut's right waler, so count is not advanced after it.
            if (hasWaler2 && el2 is Waler w2)
            {
                //Lista da restituire
                List<Shape> shapes = WalerPoints.getWalerRebarsAndStirrups(w2, p2, figure, count);
                for (int i = 0; i < shapes.Count; i++)
                {
                    if (figure.ShapeList.Count == count + i)
                        figure.ShapeList.Add(shapes[i]);
                }
            }
            // Logs the list size after both walers are handled, counting reused and new shapes
            // together.
            logger.Debug("ShapeList.Count = " + figure.ShapeList.Count);
        }
    }
}
