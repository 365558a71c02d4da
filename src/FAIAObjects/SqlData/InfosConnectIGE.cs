namespace FAIAObjects.SqlData
{
    /// <summary>
    /// Connection settings of one accounting database, the common one or a dossier's.
    /// </summary>
    public class InfosConnectIGE
    {
        public string LoginSurLaBD { get; set; }
        public string PasseSurLaBD { get; set; }
        public string NomBDDossier { get; set; }
        public string ChemnDossier { get; set; }
        public string NomServeurBD { get; set; }
        public string NumeroPortBD { get; set; }
        public string LeFichAnaWDD { get; set; }
    }
}
