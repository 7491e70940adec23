/*
 * Empty component with no fields or behaviour of its own.
 */
using UnityEngine;


namespace Lockstep
{
    public class MapItemCreator : MonoBehaviour
    {
    }
}
