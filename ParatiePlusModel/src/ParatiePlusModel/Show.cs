/*
 * Reads the PARATIEPLUSVISIBLE environment variable on the first get and caches the result. A
 * setter can override the cached value. Setting null makes the next get read the environment
 * again.
 */
using ParatiePlusModel.Model;
using System;

namespace ParatiePlusModel
{
    public static class Show
    {
        private static bool? _showVisible;

        public static bool? ShowVisible
        {
            get
            {
                if (!_showVisible.HasValue)
                {
                    var paratieplusVisible = System.Environment.GetEnvironmentVariable("PARATIEPLUSVISIBLE");
                    if (paratieplusVisible != null)
                    {
                        // The match ignores case. "true" and "True" both give true, while "1",
                        // "yes" or any other text gives false.
                        _showVisible = paratieplusVisible.ToUpper() == "TRUE";
                    }
                    else
                    {
                        // A variable that is absent also counts as false.
                        _showVisible = false;
                    }
                }
                return _showVisible;
            }
            set
            {
                _showVisible = value;
            }
        }
    }
}
