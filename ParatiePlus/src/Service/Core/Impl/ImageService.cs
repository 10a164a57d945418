/*
 * Keeps a project's screenshots as an in-memory list of Screenshot entries plus JPEG files in a
 * working folder under TemporaryBaseFolder. AddImage writes a JPEG there and appends an entry,
 * while edits and deletions keep the folder and the list in step by file name and ID. Save copies
 * the working folder into a project folder and writes screenshots.xml from the list. Load empties
 * the working folder, copies a saved folder in and rebuilds the list from that XML. The
 * constructor may take the base folder from the registry and subscribes to project events, where
 * ADD and DELETE empty both folder and list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Windows.Media;
using System.Windows;
using System.Drawing;
using ParatiePlus.Util;
using ParatiePlus.Event;
using ParatiePlusModel.Model.ModelObject;

using log4net;

using CommunityToolkit.Mvvm.Messaging;
using ParatiePlusModel.Model;

namespace ParatiePlus.Service.Core.Impl
{
    public class ImageService : IImageService
    {
        private const string _registryKey = @"SOFTWARE\ParatiePlus\26";
        private const string _registryKey_demo = @"SOFTWARE\ParatiePlus_demo\26";

        ///Per la gestione di PPlus_vsp distribuzione senza interfaccia utente 
        private const string _registryKey_vsp = @"SOFTWARE\ParatiePlus_vsp\26";

        private const string FILE_NAME = "screenshots.xml";

        /// <summary>
        /// This field is static and shared: each constructed instance may overwrite it from the
        /// registry, and the static GetImagePath reads it.
        /// </summary>
        public static String TemporaryBaseFolder = @"C:\ProgramData\ParatiePlus";
        public static String TemporaryImageSubFolder = @"images";
        public static String ImageExtension = ".jpg";

        private static readonly ILog logger = LogManager.GetLogger(typeof(ImageService));

        /// <summary>
        /// per identificare DLL ParatiePlus_vsp assemblata e distribuita senza interfaccia utente
        /// </summary>
        private bool? _justVSP = null;
        /// <summary>
        /// Checks the process name once and caches the answer for this instance.
        /// </summary>
        private bool? JustVSP
        {
            get
            {
                if (_justVSP == null)
                {
                    if (Process.GetCurrentProcess().ProcessName.Contains("_vsp"))
                    {
                        _justVSP = true;
                    }
                    else
                    {
                        _justVSP = false;
                    }
                }
                return _justVSP;
            }
        }

        List<Screenshot> screenShotList = new List<Screenshot>();

        /// <summary>
        /// The demo key takes precedence over the vsp key; when the chosen key or its
        /// TemporaryBaseFolder value is missing or empty, the default base folder is kept.
        /// </summary>
        public ImageService()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_registryKey);
            if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_registryKey_demo);
            }
            else if (JustVSP == true)
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_registryKey_vsp);
            }
            if (key != null)
            {
                string temporaryBaseFolder = key.GetValue("TemporaryBaseFolder") as string;
                if (!string.IsNullOrEmpty(temporaryBaseFolder))
                {
                    TemporaryBaseFolder = temporaryBaseFolder;
                }
            }

            EventsRegistration();
        }
        
        public bool AreScreenshotsPresent()
        {
            return screenShotList.Count > 0;
        }

        /// <summary>
        /// Returns the live list, so changes the caller makes act on the service's own entries.
        /// </summary>
        public List<Screenshot> GetAllScreenshots()
        {
            return screenShotList;
        }

        /// <summary>
        /// Builds a new list, but its entries are the same objects, so a later Invalidate also
        /// affects entries already handed out.
        /// </summary>
        public List<Screenshot> GetScreenshotsForReport()
        {
            return screenShotList.Where(s => s.Valid).ToList();
        }

        public Screenshot AddImage(byte[] bitmap)
        {
            // Null or empty input writes nothing and returns null.
            if (bitmap == null || bitmap.Length == 0)
            {
                return null;
            }

            BitmapImage bitImage = new BitmapImage();
            // With OnLoad the whole image is decoded during EndInit, so the stream can be disposed
            // straight after; Freeze then makes the bitmap immutable.
            using (var stream = new System.IO.MemoryStream(bitmap))
            {
                stream.Position = 0;
                bitImage.BeginInit();
                bitImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                bitImage.CacheOption = BitmapCacheOption.OnLoad;
                bitImage.UriSource = null;
                bitImage.StreamSource = stream;
                bitImage.EndInit();
            }
            bitImage.Freeze();

            Screenshot ss = new Screenshot();
            // The file name is the project name followed by the current long time string; the next
            // line adjusts it for use on disk.
            ss.FileName = ServiceLocator.MainModelService.GetProjectInfo().Name + DateTime.Now.ToLongTimeString() + ".jpg";
            ss.FileName = ss.FileName.Replace(":", "_"); //rimozione caratteri su nome file vietati     
            ss.ID = GuidGenerator.GenerateNewGuid();
            ss.Valid = true;
            ss.Info = "Creation date " + DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

            string destinationFolder = Path.Combine(TemporaryBaseFolder, TemporaryImageSubFolder);            
            CreateDirectoryIfNotExists(destinationFolder);
            string destinationFileName = Path.Combine(destinationFolder, ss.FileName);

            // The image is re-encoded as JPEG whatever its input format, and FileMode.Create
            // overwrites any file of the same name.
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitImage));
            using (var stream = new FileStream(destinationFileName, FileMode.Create))
                encoder.Save(stream);
            screenShotList.Add(ss);

            return ss;
        }

        /// <summary>
        /// Finds the IDs in the current list that the new list lacks and deletes each one's file
        /// and entry, then adopts the caller's list object itself. Deleting first matters because
        /// DeleteImage searches the current list. Example: current IDs 1, 2, 3 and new IDs 1, 3
        /// delete only 2.
        /// </summary>
        public void ModifyScreenshotList(List<Screenshot> screenshotListModified)
        {
            List<int> imageIDToDelete = new List<int> (screenShotList.Select(o => o.ID).Where(item => !screenshotListModified.Select(o => o.ID).Contains(item)));
                        
            foreach (int id in imageIDToDelete)
            {
                DeleteImage(id);
            }
            
            screenShotList = screenshotListModified;
        }


        /// <summary>
        /// Overwrites the entry's existing file with the bitmap as JPEG; the list is not changed.
        /// </summary>
        public void ModifyImage(Screenshot image, Bitmap bitmap)
        {
            string imagePath = GetImagePath(image.FileName);
            // GetImagePath returns null when the stored name resolves outside the images folder.
            if (imagePath == null)
            {
                throw new ArgumentException("Invalid image file name: " + image.FileName);
            }
            using (FileStream fsStream = new FileStream(imagePath, FileMode.Create))
            {
                bitmap.Save(fsStream, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }


        public void DeleteImage(Screenshot image)
        {
            DeleteImage(image.ID);
        }

        /// <summary>
        /// An unknown ID does nothing; the file is deleted only if it exists, and RemoveAll drops
        /// every entry with that ID.
        /// </summary>
        public void DeleteImage(int id)
        {
            Screenshot image = screenShotList.Where(o => o.ID == id).FirstOrDefault();
            if (image != null)
            {
                string imagePath = GetImagePath(image.FileName);
                if (imagePath != null && File.Exists(imagePath))
                {
                    File.Delete(imagePath);
                }

                screenShotList.RemoveAll(o => o.ID == id);
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the saved subfolder is missing. Otherwise the
        /// working subfolder is created or emptied, so images from an earlier project do not
        /// remain. The saved files are then copied in and the list is rebuilt from the copied XML.
        /// </summary>
        public bool Load(string folder, string temporarySubFolder)
        {
            bool flag = false;

            string sourceFolder = Path.Combine(folder, temporarySubFolder);
            if (Directory.Exists(sourceFolder))
            {
                string destinationFolder = Path.Combine(TemporaryBaseFolder, temporarySubFolder);
                if (!Directory.Exists(destinationFolder))
                {
                    Directory.CreateDirectory(destinationFolder);
                }
                else
                {
                    DeleteDirectoryContent(destinationFolder);
                }

                CopyDirectory(sourceFolder, destinationFolder, true);

                string xmlFileName = Path.Combine(destinationFolder, FILE_NAME);
                LoadFormXml(xmlFileName);

                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// Returns false when the working folder does not exist. Otherwise files are copied over
        /// existing ones and the XML is written beside them; a failure writing the XML is logged,
        /// but the method still returns true.
        /// </summary>
        public bool Save(string folder)
        {
            bool flag = false;

            string sourceFolder = Path.Combine(TemporaryBaseFolder, TemporaryImageSubFolder);
            if (Directory.Exists(sourceFolder))
            {
                string destinationFolder = Path.Combine(folder, TemporaryImageSubFolder);
                Directory.CreateDirectory(destinationFolder);

                CopyDirectory(sourceFolder, destinationFolder, true);
                XmlDocument doc = DumpXml();
                string fileNameXml = Path.Combine(destinationFolder, FILE_NAME);
                try
                {
                    doc.Save(fileNameXml);
                }
                catch (Exception e)
                {
                    logger.Error($"Error saving screenshot XML", e);
                }
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// Marks every entry invalid, so GetScreenshotsForReport returns nothing until entries are
        /// valid again; the files and entries stay.
        /// </summary>
        public void Invalidate()
        {
            screenShotList.ForEach(o => { o.Valid = false; });
        }

        /// <summary>
        /// Deletes only the files directly in the working folder, not subfolders or the folder
        /// itself, and leaves the list alone; an error is logged and may leave some files in place.
        /// </summary>
        public void DeleteFolder()
        {
            try
            {
                string sourceFolder = Path.Combine(TemporaryBaseFolder, TemporaryImageSubFolder);
                if (Directory.Exists(sourceFolder))
                {
                    Directory.GetFiles(sourceFolder).ToList().ForEach(f => File.Delete(f));
                }
            }
            catch(Exception e)
            {
                logger.Error($"Error deleting temporary folder", e);
            }            
        }


        #region Implementation

        /// <summary>
        /// The messenger holds this recipient weakly, so the registration does not by itself keep
        /// the service alive.
        /// </summary>
        private void EventsRegistration()
        {           
            WeakReferenceMessenger.Default.Register<Event<ParatiePlusModel.Model.ModelObject.Project>>(this, ProjectEventHandler);
        }


        private void ProjectEventHandler(object recipient, Event<ParatiePlusModel.Model.ModelObject.Project> e)
        {
            var eventType = e.Type;
            // Adding or deleting a project discards all screenshots, both files and entries; other
            // event types are ignored.
            if (eventType == ParatiePlus.Event.EventType.ADD || eventType == ParatiePlus.Event.EventType.DELETE)
            {
                DeleteFolder();
                screenShotList.Clear();
            }
        }
        

        /// <summary>
        /// Removes files and one level of subfolders; the non-recursive Directory.Delete throws if
        /// a subfolder has folders of its own.
        /// </summary>
        private void DeleteDirectoryContent(String path)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            foreach (FileInfo file in dirInfo.GetFiles())
            {
                file.Delete();
            }

            foreach (var subDirectory in dirInfo.GetDirectories())
            {
                foreach (FileInfo file in subDirectory.GetFiles())
                {
                    file.Delete();
                }

                Directory.Delete(subDirectory.FullName);
            }
        }

        /// <summary>
        /// Copies files with overwrite and, when copySubDirectory is true, recurses into each
        /// subfolder, creating destination folders as needed.
        /// </summary>
        private void CopyDirectory(string sourcePath, string destPath, bool copySubDirectory)
        {
            DirectoryInfo sourceDir = new DirectoryInfo(sourcePath);
            DirectoryInfo[] dirs = sourceDir.GetDirectories();

            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            foreach (FileInfo file in sourceDir.GetFiles())
            {
                string temppath = Path.Combine(destPath, file.Name);
                file.CopyTo(temppath, true);
            }

            if (copySubDirectory)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destPath, subdir.Name);
                    CopyDirectory(subdir.FullName, temppath, copySubDirectory);
                }
            }
        }

        /// <summary>
        /// GetFullPath resolves '..' and rooted names. The result is accepted only if it starts
        /// with the images folder plus a separator, compared case-insensitively; the separator
        /// keeps a sibling such as 'images2' from matching. Example: '..\a.jpg' resolves to a file
        /// in the base folder, fails the check and gives null.
        /// </summary>
        private static string GetImagePath(string fileName)
        {
            string folder = Path.GetFullPath(Path.Combine(TemporaryBaseFolder, TemporaryImageSubFolder));
            string fullPath = Path.GetFullPath(Path.Combine(folder, fileName));
            string prefix = Path.EndsInDirectorySeparator(folder) ? folder : folder + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }

        private void CreateDirectoryIfNotExists(String path)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }
        }

        /// <summary>
        /// Writes one image element per entry, with id, title, detailText, info, include, path and
        /// valid children; booleans are written as 'True' or 'False', which LoadFormXml reads back.
        /// </summary>
        private XmlDocument DumpXml()
        {
            XmlDocument docToDump = new XmlDocument();
            XmlElement node = docToDump.CreateElement("images");
            docToDump.AppendChild(node);
            foreach (Screenshot s in screenShotList)
            {
                XmlElement imageNode = docToDump.CreateElement("image");
                node.AppendChild(imageNode);

                XmlElement id = docToDump.CreateElement("id");
                id.InnerText = s.ID.ToString();
                imageNode.AppendChild(id);

                XmlElement title = docToDump.CreateElement("title");
                title.InnerText = s.Title;
                imageNode.AppendChild(title);

                XmlElement detailText = docToDump.CreateElement("detailText");
                detailText.InnerText = s.DetailText;
                imageNode.AppendChild(detailText);

                XmlElement info = docToDump.CreateElement("info");
                info.InnerText = s.Info;
                imageNode.AppendChild(info);

                XmlElement include = docToDump.CreateElement("include");
                include.InnerText = s.InsertInReport.ToString();
                imageNode.AppendChild(include);

                XmlElement path = docToDump.CreateElement("path");
                path.InnerText = s.FileName;
                imageNode.AppendChild(path);

                XmlElement valid = docToDump.CreateElement("valid");
                valid.InnerText = s.Valid.ToString();
                imageNode.AppendChild(valid);
            }
            return docToDump;
        }

        /// <summary>
        /// Clears the list first, so a missing or unreadable file leaves it empty; the exception is
        /// swallowed.
        /// </summary>
        private void LoadFormXml(String filename)
        {
            screenShotList.Clear();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(filename);
                foreach (var o in doc.GetElementsByTagName("image"))
                {
                    XmlElement root = o as XmlElement;
                    if (root != null)
                    {
                        // Each field is the text of the first matching descendant. A missing child
                        // raises an exception outside the per-entry try, which ends the loop and
                        // keeps only the entries read so far.
                        string id = root.GetElementsByTagName("id") != null ? root.GetElementsByTagName("id")[0].InnerText : string.Empty;
                        string title = root.GetElementsByTagName("title") != null ? root.GetElementsByTagName("title")[0].InnerText : string.Empty;
                        string detailText = root.GetElementsByTagName("detailText") != null ? root.GetElementsByTagName("detailText")[0].InnerText : string.Empty;
                        string info = root.GetElementsByTagName("info") != null ? root.GetElementsByTagName("info")[0].InnerText : string.Empty;
                        string include = root.GetElementsByTagName("include") != null ? root.GetElementsByTagName("include")[0].InnerText : string.Empty;
                        string path = root.GetElementsByTagName("path") != null ? root.GetElementsByTagName("path")[0].InnerText : string.Empty;
                        string valid = root.GetElementsByTagName("valid") != null ? root.GetElementsByTagName("valid")[0].InnerText : string.Empty;
                        bool vld = false;
                        // An unparsable valid value leaves vld false.
                        bool.TryParse(valid, out vld);
                        try
                        {
                            // A bad id or include value makes Convert throw, which drops just this
                            // entry; an include of 'yes' is one such case.
                            Screenshot image = new Screenshot() { ID = Convert.ToInt32(id), Title = title, DetailText = detailText, Info = info, InsertInReport = Convert.ToBoolean(include), FileName = path, Valid = vld };
                            screenShotList.Add(image);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Implementation
    }
}
