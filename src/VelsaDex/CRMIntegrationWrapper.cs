using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VelsaDex
{
    /// <summary>
    /// Talks to the CRM integration program (connect.exe, loaded as an assembly). DISABLED is set
    /// when that assembly cannot be loaded; every call is then skipped by the callers.
    /// </summary>
    static class CRMIntegrationWrapper
    {
        public static bool DISABLED = false;
        public static string LogsDirectory = "";

        public delegate void ContactEventDelegate(CRMContact aContact);
        public static event ContactEventDelegate ContactEvent;

        private static int _LastLookupRef = 0;

        static CRMIntegrationWrapper()
        {
            try
            {
                LoadConnect();
            }
            catch (Exception ex)
            {
                DISABLED = true;
                Logger.Log("CRM integration disabled: " + ex.Message);
            }
        }

        // Kept apart so that a missing connect assembly fails here, inside the try above.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadConnect()
        {
            connect.Connector.Normalise("");
        }

        public static void Initialise(string serial, string countryCode)
        {
            connect.Connector.Initialise(serial, countryCode, LogsDirectory);
        }

        /// <summary>
        /// Returns at once with the lookup's reference; the contact follows on a pool thread
        /// through ContactEvent with the same CRMLookupRef (an empty ContactList when none match).
        /// </summary>
        public static int LookupNumber(string cli)
        {
            int lookupRef = Interlocked.Increment(ref _LastLookupRef);
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    CRMContact contact = new CRMContact();
                    contact.CRMLookupRef = lookupRef;
                    contact.ContactList = new List<CRMContactItem>();
                    foreach (connect.Contact c in connect.Connector.Lookup(cli))
                    {
                        CRMContactItem item = new CRMContactItem();
                        item.Id = c.Id;
                        item.ContactName = c.Name;
                        item.CompanyName = c.Company;
                        item.Email = c.Email;
                        item.BusinessAddress = c.Address;
                        item.CRMPhoto = c.Photo;
                        item.CRMIcon = c.Icon;
                        contact.ContactList.Add(item);
                    }
                    ContactEvent?.Invoke(contact);
                }
                catch (Exception ex)
                {
                    Logger.Log("CRM lookup failed for " + cli + ": " + ex.Message);
                }
            });
            return lookupRef;
        }

        public static void ShowContact(string id)
        {
            connect.Connector.ShowContact(id);
        }

        public static void ShowAddressBook(string number)
        {
            connect.Connector.ShowAddressBook(number);
        }
    }
}
