/*
 * Declares the contract for the project's screenshots. It lists them all or only those for the
 * report, adds one from byte data, and edits or deletes them. It loads them from a folder with a
 * temporary subfolder, saves them to a folder, invalidates them and deletes the folder.
 */
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Drawing;

namespace ParatiePlus.Service.Core
{
    public interface IImageService
    {
        List<Screenshot> GetAllScreenshots();

        List<Screenshot> GetScreenshotsForReport();

        bool AreScreenshotsPresent();

        Screenshot AddImage(byte[] bitmap);

        void ModifyScreenshotList(List<Screenshot> screenshotList);

        void ModifyImage(Screenshot image, Bitmap bitmap);

        void DeleteImage(Screenshot image);

        void DeleteImage(int id);

        bool Load(string folder, string temporarySubFolder);

        bool Save(string folder);

        void Invalidate();

        void DeleteFolder();
    }
}
