// The app data folder (IDevicePath, IFileHelper): a folder under LocalApplicationData, with the sub-folders the code reads.
using System;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(FieldCustomer.General.DevicePath))]

namespace FieldCustomer.General
{
    /// <summary>
    /// Gives the app's base data folder.
    /// </summary>
    public interface IDevicePath
    {
        string GetDevicePath();
    }

    /// <summary>
    /// Resolves a file name inside that folder.
    /// </summary>
    public interface IFileHelper
    {
        string GetLocalFilePath(string fileName);
    }

    /// <summary>
    /// The assembly attribute registers this class with DependencyService, so a Get of either
    /// interface resolves to it.
    /// </summary>
    public class DevicePath : IDevicePath, IFileHelper
    {
        public string GetDevicePath()
        {
            // The Create option makes LocalApplicationData if it is missing, and the app's folder
            // is FieldCustomer under it.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FieldCustomer");
            // CreateDirectory leaves existing folders alone, so each call makes sure rx and tx
            // exist.
            Directory.CreateDirectory(Path.Combine(dir, "rx"));
            Directory.CreateDirectory(Path.Combine(dir, "tx"));
            return dir;
        }

        public string GetLocalFilePath(string fileName)
        {
            // Goes through GetDevicePath, so the folders are ensured here as well. A rooted
            // fileName replaces the base folder.
            return Path.Combine(GetDevicePath(), fileName);
        }
    }
}
