/*
 * Keeps a wrapper for each Outlook explorer window. Explorers that are already open are wrapped
 * when the collection is built, later ones through the NewExplorer event. The dictionary keeps
 * each wrapper referenced, keyed by its Id, until the wrapper's Closed event removes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools;
using System.Runtime.InteropServices;

namespace ralvario
{
    public class Explorers
    {
        private Microsoft.Office.Interop.Outlook.Explorers _Explorers;
        private Dictionary<Guid, ExplorerWrapper> _WrappedExplorers;

        public Explorers(Microsoft.Office.Interop.Outlook.Explorers explorers)
        {
            _Explorers = explorers;
            _WrappedExplorers = new Dictionary<Guid, ExplorerWrapper>();
            // Existing explorers are wrapped before the NewExplorer handler is attached.
            foreach (Microsoft.Office.Interop.Outlook.Explorer explorer in _Explorers)
            {
                _Explorers_NewExplorer(explorer);
            }
            _Explorers.NewExplorer += new ExplorersEvents_NewExplorerEventHandler(_Explorers_NewExplorer);
        }

        ~Explorers()
        {
            _WrappedExplorers.Clear();
            _Explorers = null;
        }

        private void _Explorers_NewExplorer(Microsoft.Office.Interop.Outlook.Explorer Explorer)
        {
            ExplorerWrapper _WrappedExplorer = new ExplorerWrapper(Explorer);
            _WrappedExplorer.Closed += new WrapperClosedDelegate(wrappedObject_Closed);
            // Assigning by indexer means a repeated Id replaces the earlier entry instead of
            // throwing.
            _WrappedExplorers[_WrappedExplorer.Id] = _WrappedExplorer;
        }

        void wrappedObject_Closed(Guid id)
        {
            _WrappedExplorers.Remove(id);
        }
    }
}
