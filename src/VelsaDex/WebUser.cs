using System;
using System.Windows.Forms;
using System.Linq.Expressions;

namespace VelsaDex
{
    //class to store web user info
    public class WebUser
    {
        /// <summary>
        /// Holds the address of a web client and the time of its most recent request.
        /// </summary>
        public string IpAddy = "";
        /// <summary>
        /// MinValue means no request has been recorded yet. Any real request time compares later
        /// than it.
        /// </summary>
        public DateTime LastRequest = DateTime.MinValue;
    }

}
