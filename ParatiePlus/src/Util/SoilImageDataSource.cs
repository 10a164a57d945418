/*
 * On the first read of SoilImageTOList, builds an observable collection with one SoilImageTO per
 * PNG file found in the soil texture folder that ApplicationService reports.
 */
using System.Linq;
using System.Collections.ObjectModel;

using System.IO;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Util
{
    public class SoilImageDataSource
    {
        private ObservableCollection<SoilImageTO> _soilImageTOList;
        public ObservableCollection<SoilImageTO> SoilImageTOList
        {
            get 
            {
                if(_soilImageTOList == null)
                {
                    // The field is set before the folder is read. If GetFiles throws, later reads
                    // return this empty collection without scanning again; assigning null through
                    // the setter makes the next read rescan.
                    _soilImageTOList = new ObservableCollection<SoilImageTO>();
                    // add PNG file paths from soil textures folder
                    string[] soilImageFilePaths = Directory.GetFiles(ServiceLocator.ApplicationService.SoilTexturePath, "*.png");
                    foreach (string soilImageFilePath in soilImageFilePaths)
                    {
                        // Only the file name is kept, without its directory, so a path ending in
                        // clay.png gives clay.png.
                        _soilImageTOList.Add(new SoilImageTO(Path.GetFileName(soilImageFilePath)));
                    }
                }
                return _soilImageTOList;
            }
            set 
            {
                _soilImageTOList = value;
            }
        }        
    }
}
