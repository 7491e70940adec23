/*
 * Holds client message IDs; the route-booking request uses 7601.
 */
using UnityEngine;

namespace TDR
{
    class TDRMsgID
    {
        public static int ID_C2S_BOOK_ROUTE = 7601;
    }
}
