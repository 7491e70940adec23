/*
 * A sign-in service reply that carries only a result code (0 for success) and its text.
 */
using System;

namespace CGI
{
    [Serializable]
    public class NormalResult
    {
        public int result;
        public string resultstr;
    }
}
