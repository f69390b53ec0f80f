using System;
using System.Collections.Generic;
using vallera.system;

namespace vallera.element_manager
{
    /*classe servant à collectionner des modification sur un support. Svt mode client_serveur const d'une serie d'opperation a effectuer
     * avant la realisation de ces opérations le client obtient un identifiant qui représentera la transaction dont il se veut.
     * cette transaction peut être close par un commit. par la suite toute autre transaction ne pourra plus toucher les éléments
     * traité par celle ci,
     * si l'utilisateur en décide autrement il peut effectuer un rollBack la transaction passe alors en etat closed, et les 
     * modif sont annulée
     * explication sur le temp id :
     *      le temp id ne peut servir que a un seul objet transation(instance)
     *      aprés fermeture (commit ou rollback) sur le serveur il sera impossible de mettre à jour un objet transaction
     *          avec celui ci en envoiyant celui ci depuis lui
     *      toute fois il est possible de sauvegarder de nouveau les objet ouvert avec ce temp id
     * Attantion:
     * toute les opération sur les élément se font à partir des ibdentifiant interne des éléments
     */
    public class HRTransactionWS
    {
        /// <summary>
        /// The creation time as an OLE Automation date, used as the transaction identifier. The
        /// text form is tid followed by "_open" or "_closed".
        /// </summary>
        private  double tid;
        private int status;
        private string user;

        private const int OPEN = 1;
        private const int CLOSED = 2;
        /// <summary>
        /// Only the element ids touched in this process are kept. This list is empty after import,
        /// so an imported transaction commits or rolls back nothing.
        /// </summary>
        [NonSerialized]
        private List<String> hitElems = new List<String>();

        public HRTransactionWS() { }

        //nouvelle transaction
        public HRTransactionWS(string u)
        {
            user = u;
            tid = DateTime.Now.ToOADate(); ;
            status = OPEN;
        }

        //importer id
        public HRTransactionWS(string u, string t)
        {
            status = CLOSED;
            user = u;

            // Any suffix other than "_open" gives CLOSED. The number is parsed with the current
            // culture, so the string must use the same decimal separator that Get produced.
            if (t.EndsWith("_open"))
                status = OPEN;

            tid = double.Parse(t.Split('_')[0]);
        }

        public void Add(string elem)
        {
            // Ids are normalised to internal names first, so the same element given by UI name or
            // internal name is recorded once.
            elem = HRTools.GetINFromUI(elem);

            if(!hitElems.Contains(elem))
                hitElems.Add(elem);
        }

        public string Get()
        {
            if(status == OPEN)
                return ""+tid+"_open";
            if(status == CLOSED)
                return ""+tid+"_closed";

            throw new HRException("Unvalid transaction status", "Unexpected error", false);
        }

        public bool IsSameID(String tr)
        {
            // Only the numeric part is compared, so "_open" and "_closed" forms of one transaction
            // match.
            // tid goes through the same text form as Get, whose digits are fewer than a double's.
            if(double.Parse(tr.Split('_')[0]) == double.Parse("" + tid))
                return true;
            return false;
        }

        public bool IsClosed()
        {
            if (status == CLOSED)
                return true;
            return false;
        }

        public void Commit()
        {
            // Marks the transaction closed before saving. If a save throws, the rest are skipped
            // but the status stays CLOSED.
            status = CLOSED;
            for (int i = 0; i < hitElems.Count; i++)
            {
                HRElementImpl elem = new HRElementImpl(HRTools.GetHRElemFactoryWS().GetElementIN(hitElems[i]));// supprimer l'id de transaction
                HRTools.GetHRElemFactoryWS().SaveElementUI(user, elem.GetUI(), elem.SerialiseHRElementImpl(), null);
            }
        }

        public void Rollback() 
        {
            for (int i = 0; i < hitElems.Count; i++)
            {
                HRElementImpl elem = new HRElementImpl(HRTools.GetHRElemFactoryWS().GetElementIN(hitElems[i]));
                // Get is read on every pass, so the server receives the form the transaction had
                // before; it is closed once its elements are rolled back.
                HRTools.GetHRElemFactoryWS().RollbackElementUI(user, elem.GetUI(), null, Get());
            }
            status = CLOSED;
        }

        public String CreateElement(String metaElementName, String user, String corp)
        {
            String eNameIN = HRTools.GetHRElemFactoryWS().CreateElement(metaElementName, user, corp, null);
            Add(eNameIN);
            return eNameIN;
        }

        public void SaveElem(HRElementImpl elem, String user)
        {
            HRTools.GetHRElemFactoryWS().SaveElementUI(user, elem.GetUI(), elem.SerialiseHRElementImpl(), Get());
            Add(elem.GetUI());
        }

        public String CreateLink1to1Element(String e1, String e2, String linkName, String user, String corp)
        {
            String eNameIN = HRTools.GetHRElemFactoryWS().CreateLink1to1Element(e1, e2, linkName, user, corp, Get());
            Add(eNameIN);
            return eNameIN;
        }
    }
}
