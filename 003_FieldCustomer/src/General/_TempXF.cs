// TEMPORARY (branch a, delete at merge): stands for namespace FieldCustomer.Views until the views are built (`using FieldCustomer.Views;` in _obj/Cl_Database.cs).
namespace FieldCustomer.Views { }
