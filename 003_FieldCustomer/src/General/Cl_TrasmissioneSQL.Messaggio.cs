/*
 * Adds to the partial Cl_TrasmissioneSQL class a static message string that every instance shares
 * and that starts empty.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        public static string sMessageTrasmission = "";
    }
}
