using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace VelsaDex
{
    /// <summary>
    /// The contacts the CRM integration found for one looked-up number. CRMLookupRef is the value
    /// CRMIntegrationWrapper.LookupNumber returned for that call.
    /// </summary>
    [Serializable()]
    public class CRMContact
    {
        public int CRMLookupRef = 0;
        public List<CRMContactItem> ContactList = new List<CRMContactItem>();
    }

    /// <summary>
    /// One CRM match. The images are not written to callcentres.xml.
    /// </summary>
    [Serializable()]
    public class CRMContactItem
    {
        public string Id = "";
        public string DeviceName = "";
        public string ContactName = "";
        public string CompanyName = "";
        public string Email = "";
        public string BusinessAddress = "";

        [XmlIgnore]
        public Bitmap CRMPhoto;
        [XmlIgnore]
        public Bitmap CRMIcon;
    }
}
