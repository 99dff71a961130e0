// TEMPORARY (branch a, delete at merge): stands for namespaces FieldCustomer.Views and FieldCustomer.ViewModels until they are built (`using`s in _obj/Cl_Database.cs, General/Cl_TrasmissioneSQL.cs).
namespace FieldCustomer.Views { }
namespace FieldCustomer.ViewModels { }
