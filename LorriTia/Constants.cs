/*
 * Holds one shared colour, given as opaque 8-bit channel values.
 */
using UnityEngine;

namespace LorriTia.FirstPass
{
    public static class Constants
    {
        public static readonly Color POSITIVE_COLOR = new Color32(98, 155, 106, 255);
    }
}
