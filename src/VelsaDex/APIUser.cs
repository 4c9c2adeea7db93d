/*
 * Serializable record of a client's address, timestamps and request count.
 */
using System;

namespace VelsaDex
{
    [Serializable]
    public class APIUser
    {
        public string IpAddress;
        public DateTime dtRegistered;
        public DateTime dtLastUsed;
        public int Requests = 0;


    }
}
