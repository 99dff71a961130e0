namespace FieldCustomer { public partial class App : Xamarin.Forms.Application { public static FieldCustomer.General.Cl_Application MyApplication; public static FieldCustomer.General.Cl_Database myDB; public static bool InTransaction; } }
namespace FieldCustomer.General { public interface IDevicePath { string GetDevicePath(); } public interface IFileHelper { string GetLocalFilePath(string fileName); } }
namespace FieldCustomer.Views { }
