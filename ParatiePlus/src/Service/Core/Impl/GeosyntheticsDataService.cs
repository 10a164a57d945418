/*
 * Reads a semicolon-separated catalogue file, found through the application service, into one
 * GeosyntheticsData instance that the service keeps and returns from GetCatalog. The constructor
 * starts that instance empty. Each ReadGeosyntheticsData call clears its Types and refills it,
 * skipping the first line and any row with fewer than five fields. Read errors are swallowed, so
 * the data can be left partly filled.
 */
namespace ParatiePlus.Service.Core.Impl
{
    using System;
    using System.IO;
    using ParatiePlus.Util;
    using ParatiePlus.TransferObject;

    public class GeosyntheticsDataService : IGeosyntheticsDataService
    {
        #region Private Property

        /// <summary>
        /// Data Geotessile services
        /// </summary>
        private GeosyntheticsData Data { get; set; }
        #endregion Private Property

        #region Implementation of IService

        /// <summary>
        /// Initializes the underlying module.
        /// </summary>
        public GeosyntheticsDataService()
        {
            this.Init();
        }

        /// <summary>
        /// Initializes service environment.
        /// </summary>
        private void Init()
        {
            Data = new GeosyntheticsData();
        }

        public int ReadGeosyntheticsData()
        {
            string path = ServiceLocator.ApplicationService.GeosyntheticsDataPath;
            StreamReader reader = null;
            int result = 0;
            string line = String.Empty;
            // The existing instance is reused rather than replaced, so an object already obtained
            // from GetCatalog sees the reload.
            if (Data == null) Data = new GeosyntheticsData();
            else Data.Types.Clear();

            try
            {
                reader = new StreamReader(path);

                using (reader)
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        // The count includes the skipped first line and any rows skipped for
                        // having too few fields, so a header plus three rows returns 4.
                        result++;
                        if (result > 1)
                        {
                            string[] split = line.Split(new Char[] { ';' });
                            if (split.Length >= 5)
                            {
                                Data.Add(split);
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
            // This line is reached only after a swallowed exception; it returns the lines counted
            // before the failure, or 0 if the file could not be opened.
            return result;
        }

        public GeosyntheticsData GetCatalog()
        {
            return Data;
        }


      
        #endregion IService
    }
}
