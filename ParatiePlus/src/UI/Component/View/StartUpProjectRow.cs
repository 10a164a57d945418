/*
 * Plain data row describing a project: thumbnail image, name, preparer, description, file path and
 * last-modified time held as text. Properties raise no change notification, so bound views see
 * only values set before binding.
 */
using System;
using System.Windows.Media.Imaging;

namespace ParatiePlus.UI.Component.View
{
    public class StartUpProjectRow
    {
        public StartUpProjectRow() { }

        public StartUpProjectRow(BitmapImage thumbnail, string projectName, string preparedBy, string projectDescription, string pathProject,string lastModified)
        {
            Thumbnail = thumbnail;
            ProjectName = projectName;
            PreparedBy = preparedBy;
            ProjectDescription = projectDescription;
            PathProject = pathProject;
            LastModified = lastModified;
        }

        public BitmapImage Thumbnail { get; set; }
        public String ProjectName { get; set; }

        public String PreparedBy { get; set; }

        public String ProjectDescription { get; set; }

        public String PathProject { get; set; }

        public String LastModified { get; set; }
    }
}
