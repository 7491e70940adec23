/*
 * A progress bar drawn as a sector of a circle. The hero life bar holds one for its exp, which it fills
 * through an Image instead.
 */
using UnityEngine;

public class SectorProgressBar : MonoBehaviour
{
}
