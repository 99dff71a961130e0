// The settings the Parametri page edits: the PARAMETRI row (codes, FTP host, user, password, folder), read and saved.
using System;

namespace FieldCustomer.ViewModels
{
    /// <summary>
    /// An editable copy of the FTP settings; edits stay here until SignUpClicked copies them back.
    /// </summary>
    public class ParamsFTP
    {
        public string Codice { get; set; }
        public string Cliente_Codice_Fittizio { get; set; }
        public string Host_FTP { get; set; }
        public string User_FTP { get; set; }
        public string Password_FTP { get; set; }
        public string Sottodirecotory_FTP { get; set; }

        public void SignUpClicked(EventArgs e)
        {
            var p = App.MyApplication.MyParametry;
            p.CODICE_AZIENDA_TERMINALI = Codice;
            p.Cliente_Codice_Fittizio = Cliente_Codice_Fittizio;
            p.HOST_FTP = Host_FTP;
            p.USER_FTP = User_FTP;
            p.PASSWORD_FTP = Password_FTP;
            p.SOTTODIRECTORY_FTP = Sottodirecotory_FTP;
            // The in-memory parameters change first, then the same values are written by an UPDATE
            // with no WHERE clause, so every PARAMETRI row gets them; Wait blocks until the write
            // ends and rethrows a failure wrapped in an AggregateException, by which time
            // MyParametry has already changed.
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET CODICE_AZIENDA_TERMINALI = ?, Cliente_Codice_Fittizio = ?, HOST_FTP = ?, USER_FTP = ?, PASSWORD_FTP = ?, SOTTODIRECTORY_FTP = ?",
                p.CODICE_AZIENDA_TERMINALI, p.Cliente_Codice_Fittizio, p.HOST_FTP, p.USER_FTP, p.PASSWORD_FTP, p.SOTTODIRECTORY_FTP).Wait();
        }
    }

    public class ParamsFTPModels
    {
        public ParamsFTP ParametriApp { get; }

        public ParamsFTPModels()
        {
            var p = App.MyApplication.MyParametry;
            // Copied once, at construction; ParametriApp has no setter, so the page edits the
            // fields of this one object.
            ParametriApp = new ParamsFTP { Codice = p.CODICE_AZIENDA_TERMINALI, Cliente_Codice_Fittizio = p.Cliente_Codice_Fittizio, Host_FTP = p.HOST_FTP, User_FTP = p.USER_FTP, Password_FTP = p.PASSWORD_FTP, Sottodirecotory_FTP = p.SOTTODIRECTORY_FTP };
        }
    }
}
