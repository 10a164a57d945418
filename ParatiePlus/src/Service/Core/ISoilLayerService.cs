using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Soil changes are stored per layer, per stage, per side (left or right) and per role (drive
    /// or resist).
    /// </summary>
    public interface ISoilLayerService
    {

        /// <summary>
        /// Position of the stage in the stage order, used when looking up the previous stage.
        /// </summary>
        public int StageIndex(Stage stage);

        /// <summary>
        /// Position of the layer in the layer order.
        /// </summary>
        public int LayerIndex(SoilLayer soilLayer);

        /// <summary>
        /// Retrieves a soil layer by id
        /// </summary>
        SoilLayer GetSoilLayerById(int id);

        /// <summary>
        /// Adds a new soilLayer stage dependent data 
        /// </summary>
        void AddSoilLayerStageDependentData(SoilLayer soilLayer, Soil oldSoil, Soil newSoil, Soil previousSoil, Stage stage, bool left, bool drive);       
        /// <summary>
        /// Short overload without the old and previous soil values.
        /// </summary>
        void AddSoilLayerStageDependentData(SoilLayer soilLayer, Soil newSoil,  Stage stage, bool left, bool drive);


        /// <summary>
        /// Deletes a soil layer stage dependent data
        /// </summary>
        void RemoveSoilLayerStageDependentData(SoilLayer soilLayer, Stage stage, bool left, bool drive);

        /// <summary>
        /// Clears every stage change for every layer.
        /// </summary>
        void RemoveAllSoilLayerStageDependentData();

        /// <summary>
        /// Puts modifiedSoil back for the given layer, stage, side and role.
        /// </summary>
        void RestoreSoilLayerStageDependentData(SoilLayer soilLayer, Soil modifiedSoil, Stage stage, bool left, bool drive);

        /// <summary>
        /// Sets modified soil for Soil Layer
        /// </summary>
        Soil SetModifiedSoil(Soil oldSoil, Soil newSoil, Soil modSoil, Soil prevSoil =null);

        /// <summary>
        /// Checks if for any stage any soil layer has been modified (at least one true for left or right)
        /// </summary>
        /// <param name="soilLayer"></param>
        /// <returns>true if at least one modification is active, false otherwise</returns>
        bool IsModificActive(SoilLayer soilLayer);

        /// <summary>
        /// Sets the soil of the previous stage for left or right soils
        /// </summary>
        Soil SetPreviousSoilLeftDrive(Stage stage, SoilLayer soilLayer);
        /// <summary>
        /// Each of these returns the previous stage's soil for one side and role.
        /// </summary>
        Soil SetPreviousSoilRightDrive(Stage stage, SoilLayer soilLayer);
        Soil SetPreviousSoilLeftResist(Stage stage, SoilLayer soilLayer);
        Soil SetPreviousSoilRightResist(Stage stage, SoilLayer soilLayer);

       
        /// <summary>
        /// Raises the change notification for listeners.
        /// </summary>
        void LaunchEvent();

         /// <summary>
         /// Tells whether the soil counts as empty.
         /// </summary>
         bool SoilNull(Soil soil);

    }
}
