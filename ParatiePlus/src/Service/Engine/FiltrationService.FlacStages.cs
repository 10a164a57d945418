/*
 * Builds the FLAC command text for a staged excavation model as lists of script lines:
 * constitutive-model assignment, boundary constraints, inline FISH functions for surcharges,
 * saturation and plastic-hardening stresses, and one data file per construction stage.
 * GenerateStagesForFlac drives the staging. For each stage it builds a header that restores the
 * previous stage's save file. It then appends activation, wall, slab, strut, tieback, water, load
 * and deactivation commands in a fixed order, followed by the solve commands and a save. It writes
 * that stage's .dat file and adds a "program call" for it to the master file. The stages share
 * state through the list of saved stage names, the running structure id counter and the surcharge
 * status dictionaries.
 */
using ParatiePlus.Service;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Classe per la creazione del file testo da caricare all'interno di FLAC2D.
    /// </summary>
    public partial class FiltrationService : IFiltrationService
    {
        #region Private Methods

        /// <summary>
        /// Assegna il modello Plastic Hard ai suoli secondo la stratigrafia
        /// </summary>
        /// <param name="flac2DInterfacePropertiesTO"></param>
        private void AssignPlasticHardToSoils(ref List<string> generateScripForFlac, List<SoilLayer> soilLayersLst, string fileName, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            // Writes the solve ratio with the "e5" format and the invariant culture, so 1e-5
            // becomes "1.00000e-005" with a dot separator whatever the machine locale.
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("model solve ratio " + flac2DInterfacePropertiesTO.ModelSolveRatio.Value.Value.ToString("e5", CultureInfo.InvariantCulture));

            // Loads the external FISH file first, then clears displacements, velocities and the
            // zone state flags, so the geostatic phase starts from the restored stresses with no
            // leftover motion.
            generateScripForFlac.Add("call \"" + GetFishFilePath(flac2DInterfacePropertiesTO) + "\"");
            generateScripForFlac.Add("zone gridpoint initialize displacement (0, 0)");
            generateScripForFlac.Add("zone gridpoint initialize velocity (0, 0)");
            generateScripForFlac.Add("zone initialize state 0");
            generateScripForFlac.Add(string.Empty);

            generateScripForFlac.Add("; Assigning Plastic-Hardening constitutive model to the zones for geostatic phase");
            // Only layers whose soil uses the Mohr-Coulomb model count as granular, and only they
            // get plastic-hardening properties further down.
            var granularSoilsLst = soilLayersLst.Where(x => x.Soil.Flac_SoilModel == FLACSoilModelEnum.MOHR_COULOMB).ToList();
            // A single unranged assign covers every zone when plastic hardening is chosen globally
            // or when every layer is granular. Otherwise each granular layer is assigned by its
            // group name, "{Soil.Name}_{SoilLayerType}", which must match the group names used
            // when the zones were built.
            if (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.PLASTIC_HARDENING ||
                soilLayersLst.Count == granularSoilsLst.Count)
            {
                generateScripForFlac.Add("zone cmodel assign " + GetCorrectNameOfSoilModel(FLACScriptSoilModelEnum.PLASTIC_HARDENING.ToString()));
            }
            else
            {
                foreach (var soilLayer in granularSoilsLst)
                {
                    generateScripForFlac.Add($"zone cmodel assign {GetCorrectNameOfSoilModel(FLACScriptSoilModelEnum.PLASTIC_HARDENING.ToString())}" +
                                             $" range group \"{soilLayer.Soil.Name}_{soilLayer.SoilLayerType}\"");
                }
            }

            // Runs _initialize_ph inline after the model assignment, so only zones that now carry
            // the Plastic-Hardening model get their effective principal stresses set.
            generateScripForFlac.Add(CallPlasticHardeningFish());

            // The "Stratigraphy=" label passes the same "{Name}_{Type}" group key to
            // GenerateSoilAttForFlac so the property commands target the groups assigned above.
            foreach (var soilLayerfile in granularSoilsLst)
            {
                string soilLayer = $"Stratigraphy={soilLayerfile.Soil.Name}_{soilLayerfile.SoilLayerType}";
                GenerateSoilAttForFlac(ref generateScripForFlac, soilLayerfile, flac2DInterfacePropertiesTO, FLACScriptSoilModelEnum.PLASTIC_HARDENING, soilLayer);
            }
        }

        /// <summary>
        /// Assegna le condizioni di vincolo alla mesh per il caso geostatico.
        /// </summary>
        /// <param name="flacScript"></param>
        private void GenerateVincoliForFlac(ref List<string> flacScript)
        {
            // Boundary coordinates come from the current design section, and the bounding values
            // are dereferenced without null checks, so XMin, XMax and ZMin must be set.
            var designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            double minX = designSection.XMin.Value.Value;
            double maxX = designSection.XMax.Value.Value;
            double z = designSection.ZMin.Value.Value;

            flacScript.Add("; Assigning constraints");
            // Fixes vertical velocity on the bottom row at ZMin and horizontal velocity on the
            // left and right edges. This gives roller boundaries, and coordinates use the
            // invariant culture so -12.5 is never written as "-12,5".
            flacScript.Add($"zone gridpoint fix velocity-y 0 range position-y {z.ToString(CultureInfo.InvariantCulture)}");
            flacScript.Add($"zone gridpoint fix velocity-x 0 range position-x {minX.ToString(CultureInfo.InvariantCulture)}");//sinistra
            flacScript.Add($"zone gridpoint fix velocity-x 0 range position-x {maxX.ToString(CultureInfo.InvariantCulture)}");//destra

        }

        /// <summary>
        /// Generate the FISH file fr the application of the surcharges. 
        /// The application of the loads on the nodes is made automatically on the surface distribution of the surcharges.
        /// </summary>
        /// <param name="generateScripForFlac">Lista di comandi in cui aggiungere il fish file.</param>
        private void GenerateSurchargerFishForFlach(ref List<string> generateScripForFlac)
        {
            // The emitted FISH function loads(q1,q2,x1,x2,y1,y2,xtol,ytol) turns a strip load that
            // varies linearly from q1 at x1 to q2 at x2 into vertical nodal forces on the
            // gridpoints inside the box, widened by the tolerances.
            generateScripForFlac.Add("; Defining fish function for the application of the loads");
            generateScripForFlac.Add("fish define loads(q1,q2,x1,x2,y1,y2, xtol, ytol)");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     local number_of_points");
            generateScripForFlac.Add("     local x,y,point");
            generateScripForFlac.Add("     list_x = list()");
            generateScripForFlac.Add("     list_points = list()");
            // Scans every gridpoint and keeps those strictly inside the widened box. Only the
            // first point found at each x coordinate is kept, so a column of points at the same x
            // receives a single force.
            generateScripForFlac.Add("     loop foreach point gp.list");
            generateScripForFlac.Add("         x=gp.pos.x(point)");
            generateScripForFlac.Add("         y=gp.pos.y(point)");
            generateScripForFlac.Add("         if x>x1-xtol and x<x2+xtol then");
            generateScripForFlac.Add("             if y>y1-ytol and y<y2+ytol then");
            generateScripForFlac.Add("                 check_if_already_added = false");
            generateScripForFlac.Add("                 if list.size(list_x)>0");
            generateScripForFlac.Add("                     loop m (1,list.size(list_x))");
            generateScripForFlac.Add("                         if list_x(m)==x then");
            generateScripForFlac.Add("                             check_if_already_added = true");
            generateScripForFlac.Add("                         endif");
            generateScripForFlac.Add("                     endloop");
            generateScripForFlac.Add("                 endif");
            generateScripForFlac.Add("                 if check_if_already_added==false");
            generateScripForFlac.Add("                     list_x = list.append(list_x,x)");
            generateScripForFlac.Add("                     list_points = list.append(list_points,point)");
            generateScripForFlac.Add("                 endif");
            generateScripForFlac.Add("             endif");
            generateScripForFlac.Add("         endif");
            generateScripForFlac.Add("     endloop");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     number_of_points = list.size(list_x)");
            generateScripForFlac.Add("     io.out ('number_of_points = '+string(number_of_points))");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     sorted_list_x = list()");
            generateScripForFlac.Add("     sorted_list_points = list()");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     loop i (1,number_of_points)");
            generateScripForFlac.Add("         io.out(list_x(i))");
            generateScripForFlac.Add("         io.out(list_points(i))");
            generateScripForFlac.Add("     endloop");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     io.out('xmin='+string(list.max(list_x)))");
            generateScripForFlac.Add("     io.out('xmax='+string(list.min(list_x)))");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     local length = list.max(list_x) - list.min(list_x)");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     if length>=0 then");
            // Sorts the x values and rebuilds the point list in the same order. Because x values
            // are unique after the filter, each sorted x matches exactly one stored point.
            generateScripForFlac.Add("         sorted_list_x = list.sort(list_x)");
            generateScripForFlac.Add("             loop foreach x sorted_list_x");
            generateScripForFlac.Add("                 loop foreach point list_points");
            generateScripForFlac.Add("                     if x==gp.pos.x(point)");
            generateScripForFlac.Add("                         sorted_list_points = list.append(sorted_list_points,point)");
            generateScripForFlac.Add("                     endif");
            generateScripForFlac.Add("                 endloop");
            generateScripForFlac.Add("             endloop");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("         loop i (1,number_of_points)");
            generateScripForFlac.Add("             io.out('list_x '+ string(i) + '=' + string(sorted_list_x(i)))");
            generateScripForFlac.Add("         endloop");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("         list_forces=list.create(number_of_points)");
            generateScripForFlac.Add("         local existing");
            generateScripForFlac.Add(string.Empty);
            // With a single node the whole value q1 is applied as the nodal force, without being
            // multiplied by a length.
            generateScripForFlac.Add("         if number_of_points=1 then");
            generateScripForFlac.Add("             list_forces(1)=q1");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("         else if number_of_points=2 then");
            // With two nodes and a uniform load, each node takes half of q times the span: q=10
            // over a 2 m span gives 10 and 10. For unequal loads, node 1 is computed as the total
            // (q1+q2)/2·span minus node 2, so the pair always sums to the trapezoid's resultant.
            generateScripForFlac.Add("             if q1=q2");
            generateScripForFlac.Add("                 list_forces(1)=q1*(sorted_list_x(2)-sorted_list_x(1))/2");
            generateScripForFlac.Add("                 list_forces(2)=list_forces(1)");
            generateScripForFlac.Add("             else if math.abs(q1)>math.abs(q2)");
            generateScripForFlac.Add("                 list_forces(2)=((q1-q2)/6+q2/2)*(sorted_list_x(2)-sorted_list_x(1))");
            generateScripForFlac.Add("                 list_forces(1)=((q1+q2)/2)*(sorted_list_x(2)-sorted_list_x(1))-list_forces(2)");
            generateScripForFlac.Add("             else if math.abs(q1)<math.abs(q2)");
            generateScripForFlac.Add("                 list_forces(2)=((q2-q1)/3+q1/2)*(sorted_list_x(2)-sorted_list_x(1))");
            generateScripForFlac.Add("                 list_forces(1)=((q1+q2)/2)*(sorted_list_x(2)-sorted_list_x(1))-list_forces(2)");
            generateScripForFlac.Add("             endif");
            generateScripForFlac.Add("         else");
            // For three or more nodes the strip is reduced to a resultant N=(q1+q2)·Lorig/2 and a
            // moment Mom=(q2-q1)·Lorig²/12 about the strip's midpoint. The moment is then shifted
            // to the midpoint of the nodes actually found, so the resultant stays where the input
            // strip placed it.
            generateScripForFlac.Add("             local Lorig = x2-x1");
            generateScripForFlac.Add("             local xavorig=(x1+x2)/2");
            generateScripForFlac.Add("             local xleft = sorted_list_x(1)");
            generateScripForFlac.Add("             local xright = sorted_list_x (number_of_points)");
            generateScripForFlac.Add("             local xav = (xleft+xright)/2");
            generateScripForFlac.Add("             local Llocal = (xright-xleft)");
            generateScripForFlac.Add("             ; calcolo N e M rispetto al baricentro della strisciata di input");
            generateScripForFlac.Add("             local N = (q1+q2)*Lorig/2");
            generateScripForFlac.Add("             local Mom = (q2-q1)*Lorig*Lorig/12");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("             ; calcolo N e M rispetto al range di nodi trovati, in modo che la risultante stia dove stava prima");
            generateScripForFlac.Add("             local NewN = N");
            generateScripForFlac.Add("             local NewMom = Mom - N * (xav-xavorig)");
            generateScripForFlac.Add("             local Jlocal = Llocal*Llocal*Llocal/12");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("             io.out(' N=' + string(N))");
            generateScripForFlac.Add("             io.out(' M=' + string(Mom))");
            generateScripForFlac.Add("             io.out(' NewN=' + string(NewN))");
            generateScripForFlac.Add("             io.out(' NewMom=' + string(NewMom))");
            generateScripForFlac.Add("             io.out(' xav=' + string(xav))");
            generateScripForFlac.Add("             io.out(' L orig=' + string(Lorig))");
            generateScripForFlac.Add("             io.out(' L local=' + string(Llocal))");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("             local xdx");
            generateScripForFlac.Add("             local qdx");
            generateScripForFlac.Add("             local xsx");
            generateScripForFlac.Add("             local qsx");
            generateScripForFlac.Add(string.Empty);
            // Over each span between neighbouring nodes, the linear pressure q(x)=N/L+(x-xav)·M/J
            // is lumped as s(2qsx+qdx)/6 on the left node and s(qsx+2qdx)/6 on the right. Interior
            // nodes collect shares from two spans. For q1=q2=10 on 0..4 with nodes at 0, 2 and 4,
            // the forces are 10, 20 and 10, summing to N=40.
            generateScripForFlac.Add("             loop j (1,number_of_points-1)");
            generateScripForFlac.Add("                 xsx = sorted_list_x(j)");
            generateScripForFlac.Add("                 xdx = sorted_list_x(j+1)");
            generateScripForFlac.Add("                 local xspan = xdx-xsx");
            generateScripForFlac.Add("                 if xspan > 0 then");
            generateScripForFlac.Add("                     qsx=NewN/Llocal +  (xsx-xav)*NewMom / Jlocal");
            generateScripForFlac.Add("                     qdx=NewN/Llocal +  (xdx-xav)*NewMom / Jlocal");
            generateScripForFlac.Add("                     io.out(string('xsx=' + string(xsx)+ '  qsx ='+string(qsx)))");
            generateScripForFlac.Add("                     io.out(string('xdx=' + string(xdx)+ '  qdx ='+string(qdx)))");
            generateScripForFlac.Add("                     list_forces(j) = list_forces(j) + ((qsx+qdx) /4 - (qdx-qsx)/12 )*xspan");
            generateScripForFlac.Add("                     list_forces(j+1) = list_forces(j+1) + ((qsx+qdx) /4 + (qdx-qsx)/12 )*xspan");
            generateScripForFlac.Add("                 endif");
            generateScripForFlac.Add("             endloop");
            generateScripForFlac.Add("         endif");
            // Adds each force to the node's existing y load rather than overwriting it, so several
            // strips hitting the same node stack. Nres and Mres are printed as a check against N
            // and the moment about the strip midpoint.
            generateScripForFlac.Add("         local Nres = 0");
            generateScripForFlac.Add("         local Mres =0");
            generateScripForFlac.Add("         loop j (1,number_of_points)");
            generateScripForFlac.Add("             point = sorted_list_points(j)");
            generateScripForFlac.Add("             existing = gp.force.load.y(point)");
            generateScripForFlac.Add("             gp.force.load.y(point) = existing+list_forces(j)");
            generateScripForFlac.Add("             io.out(string(gp.id(point)) + ' force = ' + string(list_forces(j)))");
            generateScripForFlac.Add("             Nres = Nres + list_forces(j)");
            generateScripForFlac.Add("             Mres = Mres + list_forces(j) * (gp.pos.x(point)-xavorig)");
            generateScripForFlac.Add("         endloop");
            generateScripForFlac.Add("         io.out('Risultante N='+string(Nres))");
            generateScripForFlac.Add("         io.out('Risultante M='+string(Mres)+ \"*** rispetto a point megio della distribuzione x=\"+string(xavorig))");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     endif");
            generateScripForFlac.Add("end");

        }

        /// <summary>
        /// Generate the FISH file fr the vonvergence of the solution. 
        /// Is Initializing the saturation to all saturetd zones <= 0
        /// </summary>
        /// <param name="generateScripForFlac">Lista di comandi in cui aggiungere il fish file.</param>
        private void GenerateSaturationFishForFlac(ref List<string> generateScripForFlac)
        {

            // The emitted FISH function sets saturation to 0 at every gridpoint whose pore
            // pressure is exactly 0. The "@" line then runs it once, right where it is defined.
            generateScripForFlac.Add("fish define _initialize_saturation");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     loop foreach local gr gp.list");
            generateScripForFlac.Add("         if gp.pp(gr)=0 then");
            generateScripForFlac.Add("             gp.sat(gr)=0");
            generateScripForFlac.Add("         endif");
            generateScripForFlac.Add("     endloop");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("end");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("@_initialize_saturation");
            generateScripForFlac.Add(string.Empty);
        }

        /// <summary>
        /// Emits and immediately runs _initialize_ph. For each zone using the Plastic-Hardening
        /// model, it stores the minimum, intermediate and maximum zone stresses, each plus the zone
        /// pore pressure, into stress-1, stress-2 and stress-3-effective respectively.
        /// </summary>
        private void GeneratePlasticHardeningFishForFlac(ref List<string> generateScripForFlac)
        {

            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("fish define _initialize_ph");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("     loop foreach local zr zone.list");
            generateScripForFlac.Add("         if zone.model(zr)=\"Plastic-Hardening\" then");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("             zone.prop(zr,\"stress-1-effective\")=zone.stress.min(zr)+zone.pp(zr)");
            generateScripForFlac.Add("             zone.prop(zr,\"stress-2-effective\")=zone.stress.int(zr)+zone.pp(zr)");
            generateScripForFlac.Add("             zone.prop(zr,\"stress-3-effective\")=zone.stress.max(zr)+zone.pp(zr)");

            generateScripForFlac.Add("         endif");
            generateScripForFlac.Add("     endloop");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("end");
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add(string.Empty);
            generateScripForFlac.Add("@_initialize_ph");
            generateScripForFlac.Add(string.Empty);
        }

        /// <summary>
        /// Scrittura del comando per chiamare la funzione FISH per portare a convergenza il risultato
        /// </summary>
        private string CallSaturationFish()
        {
            // Bracketed inline FISH call form, for embedding in a command list after the function
            // has been defined.
            return "[_initialize_saturation]";
        }

        private string CallPlasticHardeningFish()
        {
            // Inline call to the plastic-hardening initializer, used by AssignPlasticHardToSoils.
            // The function must already exist in the running model.
            return "[_initialize_ph]";
        }

        #endregion Private Methods

        #region masterFile

        /// <summary>
        /// Genera tutte le sequenze per attivare e disattivare elementi, struct, ancoraggi ecc.
        /// </summary>
        /// <param name="masterFile">Lista di comandi del masterfile in cui aggiungere le chiamate ai file degli stage.</param>
        /// <param name="statusLst">Stato delle regioni per ciascuno stage.</param>
        /// <param name="regions">Lista delle regioni del modello.</param>
        /// <param name="flac2DInterfacePropertiesTO">Oggetto contenente le proprietà dell'interfaccia FLAC2D.</param>
        /// <returns>La totalita di stage generati.</returns>
        private int GenerateStagesForFlac(ref List<string> masterFile, List<int[]> statusLst, List<SeepageRegion> regions, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, ref bool isSoilWithPlasticHardReactivated, ref string isFileUsedByOtherProcess)
        {
            // The separator string ts is handed to the slab step to format its section of the
            // stage file.
            var enter = System.Environment.NewLine;
            var ts = enter + ";-----------------------------------------------------------------------------" + enter;
            // Keeps the text after the last backslash and before the first dot, so
            // "C:\proj\model.v2.dat" gives "model". This base name prefixes every .sav and .dat
            // file produced below.
            var filename = flac2DInterfacePropertiesTO.DataFilePathName.Split('\\').Last().Split('.').First();
            var designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            var soilLayers = designSection.Stratigraphy.SoilLayers.ToList();
            // Decides whether the first stage restores the "_ConstitutiveSoilModels" save instead
            // of the plain base save.
            bool isSoilModelsFileAdded = this.CheckIsSoilModelFileAdded(flac2DInterfacePropertiesTO, soilLayers);
            //----------    Masterfile code ------------
            #region GenerateMasterfile

            var statusDictionary = new Dictionary<int, int>();
            var surchargeStatusDictionary = new Dictionary<WallPlacementEnum, int>();

            string lastFileSaved;
            //all added stages and surchres are stored in this list
            var allAddedStages = new List<string>();
            // Running structure id counter that the slab, strut and tieback steps advance by
            // reference, keeping ids unique across stages.
            int surchargeStructID = 0;
            //loop over all user selected stages
            for (int stageIndex = 0; stageIndex < statusLst.Count; stageIndex++)
            {
                // Stage names come from StageList by index, so statusLst must list the stages in
                // the same order as the design section.
                string fileToAdd = GetValidFileName(designSection.StageList.ElementAt(stageIndex).Name);
                //this list stores all commands of the current stage plus init model restore saviong and file creation
                var generated = new List<string>();
                //this list stores all commands of the current stage
                var localStage = new List<string>();
                // Header for this stage: "model new" plus a restore of the last saved stage, or of
                // the initial save when no stage file exists yet.
                lastFileSaved = GetInitialCommandsForStage(allAddedStages, filename, isSoilModelsFileAdded);

                // The FISH file with the load functions is loaded only for stages that have an
                // active load.
                if (this.CheckIfThereIsAnyActiveLoadInStage(stageIndex))
                {
                    lastFileSaved += $@"{enter}call ""{GetFishFilePath(flac2DInterfacePropertiesTO)}""{enter}";
                }
                // Stage 0 is the starting configuration, so surface activation runs from the
                // second stage on.
                if (stageIndex != 0)
                {
                    localStage.AddRange(GenerateSurfaceActivationPerStageForFlac(stageIndex, statusLst, regions, flac2DInterfacePropertiesTO, ref isSoilWithPlasticHardReactivated));
                }

                var allCurrentStageInstructions_end = new List<string>();//we create manually this group so to always have it at the end

                //-------------------------CHECK FOR NEW WALLS ---------------------------
                var localStageRelaxSwitch = new List<string>();
                // Returns the walls that first appear in this stage. The wall relaxation commands
                // go into localStageRelaxSwitch, and the commands that must close the stage go
                // into allCurrentStageInstructions_end.
                List<WallElement> newWallsActivatedAtCurrentStage = CheckWallsPerStageForFlac(ref localStageRelaxSwitch, flac2DInterfacePropertiesTO, stageIndex, ref surchargeStatusDictionary, ref allCurrentStageInstructions_end);



                // When new walls appear, their commands are bracketed by the two region passes for
                // inactive regions, and "cycle 0" is run so the liner coupling is initialized
                // before anything else is solved.
                if (newWallsActivatedAtCurrentStage.Count > 0)
                {

                    localStage.AddRange(SetRegionsWhichAreNotActiveInStage(regions, statusLst[stageIndex], false));


                    localStage.Add(string.Empty);
                    localStage.AddRange(localStageRelaxSwitch);
                    localStage.Add(string.Empty);
                    localStage.AddRange(SetRegionsWhichAreNotActiveInStage(regions, statusLst[stageIndex], true));
                    localStage.Add(string.Empty);

                    localStage.Add("; struct liner initialize coupling");
                    localStage.Add("cycle 0 ");
                    localStage.Add(string.Empty);


                }

                CheckSlabsPerStageForFlac(ref localStage, ref surchargeStructID, stageIndex, flac2DInterfacePropertiesTO, ts, statusDictionary, newWallsActivatedAtCurrentStage);

                var allCurrentStageInstructions_startStruc = new List<string>();//we create manually this group so to always have it at the start

                // Returns the ids of liner elements whose active tension is switched off after the
                // solve.
                var liner = CheckStrutsPerStageForFlac(ref localStage, ref surchargeStructID, stageIndex, flac2DInterfacePropertiesTO, ref allCurrentStageInstructions_startStruc);

                var cables = new List<string>();
                var cablesLast = new List<string>();

                // Returns the cable ids to switch off after the solve. cablesLast collects tieback
                // commands that must come after the loads.
                cables = CheckTiebacksPerStageForFlac(ref localStage, flac2DInterfacePropertiesTO, stageIndex, ref surchargeStructID, ref cablesLast);

                if (IncludeWater())
                {
                    CheckWaterPerStageForFlac(ref localStage, stageIndex, flac2DInterfacePropertiesTO);
                }

                // Concentrated, surface, lateral wall and wall line loads are added after all
                // structural changes, so they act on this stage's geometry.
                CheckSurchargesPerStage(ref localStage, stageIndex, flac2DInterfacePropertiesTO);
                CheckSurfaceSurchargerPerStage(ref localStage, stageIndex, flac2DInterfacePropertiesTO);
                CheckWallLateralLoadsPerStage(ref localStage, stageIndex, flac2DInterfacePropertiesTO);
                CheckWallLineLoadsPerStage(ref localStage, stageIndex, flac2DInterfacePropertiesTO);

                // Regions are deactivated here only when no new wall appeared, because the wall
                // branch above has already processed the inactive regions.
                if (newWallsActivatedAtCurrentStage.Count == 0)
                {
                    GenerateSurfaceDeactivationPerStageForFlac(ref localStage, stageIndex, statusLst, regions, flac2DInterfacePropertiesTO.UseFlacBefore2024);
                }

                // Appended last so these groups always follow the loads and deactivation, whatever
                // the earlier steps added.
                localStage.AddRange(cablesLast);
                localStage.AddRange(allCurrentStageInstructions_startStruc);
                localStage.AddRange(allCurrentStageInstructions_end);


                // A stage with no commands writes no file and is not recorded, so the next stage
                // restores the last stage that was saved.
                if (localStage.Count > 0)
                {
                    // Solve commands depend on the stage's water settings.
                    var coses1 = GenerateComputationsForFlac(flac2DInterfacePropertiesTO,
                                                                ServiceLocator.MainModelService.GetCurrentDesignSection()
                                                                                                    .StageList.ElementAt(stageIndex)
                                                                                                    .Water);
                    var coses2 = new List<string>();
                    coses2.AddRange(coses1);

                    if (cables.Count > 0)
                    {
                        foreach (var id in cables)
                        {
                            coses2.Add("structure cable apply tension active off " + id);
                        }
                    }
                    if (liner.Count > 0)
                    {
                        foreach (var id in liner)
                        {
                            coses2.Add("structure cable apply tension active off " + id);
                        }
                    }

                    // The save name "{base}_{stage}.sav" must match what
                    // GetInitialCommandsForStage rebuilds from allAddedStages.Last() in the next
                    // stage.
                    coses2.Add($@"model save ""{filename}_{fileToAdd}.sav""");
                    allAddedStages.Add(fileToAdd);

                    localStage.AddRange(coses2);

                    generated.Add(lastFileSaved);
                    generated.AddRange(localStage);

                    // Each stage gets its own "{base}_{stage}.dat" file. The master file calls it
                    // by file name only, so the master file is expected to run from the same
                    // folder.
                    var newfilename = filename + "_" + fileToAdd + ".dat";
                    try
                    {
                        string filePath = GetFilePath(flac2DInterfacePropertiesTO.DataFilePathName, newfilename);
                        GenerateFile(generated, filePath, true);
                        var filePathSplitted = filePath.Split('\\');
                        var filePathFileName = filePathSplitted[filePathSplitted.Length - 1];
                        masterFile.Add(@"program call """ + filePathFileName + "\"");//standard masterfile way
                    }
                    catch (Exception e)
                    {
                        // On any write error the message, with apostrophes turned into line
                        // breaks, is passed back and 0 is returned. This stops the loop, and files
                        // already written for earlier stages stay on disk.
                        isFileUsedByOtherProcess = e.Message.Replace("'", enter);
                        return 0;
                    }

                }
            }
            #endregion
            // The count includes only stages whose file was written.
            return allAddedStages.Count;
        }


        /// <summary>
        /// Returns true when the granular model is neither SOFT_SOIL nor MODIFIED_CAMCLAY. It also
        /// returns true when it is SOFT_SOIL and at least one layer is not Modified Cam-Clay. It
        /// returns false for MODIFIED_CAMCLAY, and for SOFT_SOIL with no layers or all layers
        /// Cam-Clay.
        /// </summary>
        private bool CheckIsSoilModelFileAdded(Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, List<SoilLayer> soilLayers)
        {
            if (!flac2DInterfacePropertiesTO.GranuralSoilModel.Equals(FLACScriptSoilModelEnum.SOFT_SOIL) ||
                soilLayers.Where(x => !x.Soil.Flac_SoilModel.Equals(FLACSoilModelEnum.MODIFIED_CAMCLAY)).Count() <= 0)
            {
                return flac2DInterfacePropertiesTO.GranuralSoilModel != FLACScriptSoilModelEnum.SOFT_SOIL &&
                            !flac2DInterfacePropertiesTO.GranuralSoilModel.Equals(FLACScriptSoilModelEnum.MODIFIED_CAMCLAY);
            }
            else { return true; }
        }

        /// <summary>
        /// The parameter named lastFileSaved holds the base file name, not a full save name.
        /// </summary>
        private string GetInitialCommandsForStage(List<string> allAddedStages, string lastFileSaved, bool isSoilModelsFileAdded)
        {
            var enter = System.Environment.NewLine;
            string initResult;
            // Later stages restore the previous stage's save without resetting anything, so
            // displacements and velocities carry over between stages.
            if (allAddedStages.Count != 0)
            {
                initResult = $@"model new{enter}model restore ""{lastFileSaved}_{allAddedStages.Last()}.sav""{enter}";
            }
            else
            {
                // The first stage restores either the constitutive-models save or the base save,
                // then zeroes displacements and velocities. Only the constitutive-models branch
                // also clears the zone state.
                if (isSoilModelsFileAdded)
                {
                    initResult = $@"model new{enter}model restore ""{lastFileSaved}_ConstitutiveSoilModels.sav""" +
                                      $"{enter}zone gridpoint initialize displacement (0, 0)" +
                                      $"{enter}zone gridpoint initialize velocity (0, 0)" +
                                      $"{enter}zone initialize state 0" +
                                      $"{enter}{enter}";
                }
                else
                {
                    initResult = $@"model new{enter}model restore ""{lastFileSaved}.sav""" +
                                       $"{enter}zone gridpoint initialize displacement (0, 0)" +
                                       $"{enter}zone gridpoint initialize velocity (0, 0)" +
                                       $"{enter}{enter}";
                }
            }
            return initResult;
        }

        /// <summary>
        /// Applies lateral wall surcharges as incremental horizontal edge forces, so each stage
        /// emits only the change from the previous stage.
        /// </summary>
        private void CheckWallLateralLoadsPerStage(ref List<string> localStage, int stageIndex, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            var designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            var wallSurcharges = designSection.WallSurchargeList;
            var wallSurchargesStageDepend = designSection.StageWallSurchargeDependentDataDictionary;
            string command = string.Empty;

            string force_edge_applier = "structure node apply force-edge ";

            for (int i = 0; i < wallSurchargesStageDepend.Count; i++)
            {
                // Each stage-dependent entry is matched back to its definition by Id. That
                // definition is then used as the key into the stage dictionary, so it must be
                // found there and the current stage must have an entry.
                var surchargeDefinition = designSection.WallSurchargeList.FirstOrDefault(x => x.Id == wallSurchargesStageDepend.ElementAt(i).Key.Id);
                var currentStage = designSection.StageList[stageIndex];
                double multiplier = wallSurchargesStageDepend[surchargeDefinition][currentStage].Multiplier.Value.Value;
                bool active = wallSurchargesStageDepend[surchargeDefinition][currentStage].Active;

                // The "?? \"\"" fallback gives an empty bound if the converted value comes back
                // null.
                string lower = DoubleToStringInvariant(surchargeDefinition.LowerElevation.Value.Value) ?? "";
                string upper = DoubleToStringInvariant(surchargeDefinition.TopElevation.Value.Value) ?? "";
                string apply_range = "range position-x " + DoubleToStringInvariant(surchargeDefinition.Wall.X.Value.Value) + " ";
                apply_range += $" position-y ({lower},{upper})";

                // The edge force uses the mean of the two end values: 10 at the bottom and 20 at
                // the top apply 15 along the wall's x position between the two elevations.
                double surchargeValue = surchargeDefinition.SurchargeAtLowerElevation.Value.Value + surchargeDefinition.SurchargeAtTopElevation.Value.Value;
                surchargeValue *= 0.5;

                if (active)
                {
                    // Because the command uses "add", only differences are written. From
                    // multiplier 1 to 1.5 with a mean of 15, the stage adds 7.5. An unchanged
                    // multiplier adds nothing.
                    if (stageIndex > 0)
                    {
                        var previousStage = designSection.StageList[stageIndex - 1];
                        if (wallSurchargesStageDepend[surchargeDefinition][previousStage].Active)
                        {
                            double multiplier_previousStage = wallSurchargesStageDepend[surchargeDefinition][previousStage].Multiplier.Value.Value;
                            if (multiplier_previousStage != multiplier)//it's a modify
                            {
                                command = $"{force_edge_applier} ({DoubleToStringInvariant(surchargeValue * (multiplier - multiplier_previousStage))},0) add {apply_range}";
                                localStage.Add(command);
                            }
                        }
                        else
                        {
                            // Switched on in this stage, or active from the first stage, so the
                            // full mean times the multiplier is added.
                            command = $"{force_edge_applier} ({DoubleToStringInvariant(surchargeValue * multiplier)},0) add {apply_range}";
                            localStage.Add(command);
                        }
                    }
                    else
                    {
                        command = $"{force_edge_applier} ({DoubleToStringInvariant(surchargeValue * multiplier)},0) add {apply_range}";
                        localStage.Add(command);
                    }

                }
                else
                {
                    // Switched off in this stage: adds the negative of what the previous stage
                    // left applied, for example -15 for a multiplier of 1. Nothing is written if
                    // it was already inactive.
                    if (stageIndex > 0)
                    {
                        var previousStage = designSection.StageList[stageIndex - 1];
                        if (wallSurchargesStageDepend[surchargeDefinition][previousStage].Active)
                        {
                            double multiplier_previousStage = wallSurchargesStageDepend[surchargeDefinition][previousStage].Multiplier.Value.Value;
                            command = $"{force_edge_applier} ({DoubleToStringInvariant(-surchargeValue * multiplier_previousStage)},0) add {apply_range}";
                            localStage.Add(command);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
