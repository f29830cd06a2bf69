/*
 * Writes a horizontal or vertical layout group's child alignment, child control, force-expand and
 * flexible-size values as one space-separated line through Logger.Print.
 */
using UnityEngine.UI;

namespace LorriTia
{
    public static class HorizontalOrVerticalLayoutGroup_Extensions
    {
        public static void Print(this HorizontalOrVerticalLayoutGroup vg)
        {
            // flexibleHeight and flexibleWidth are the group's own computed layout-element sizes,
            // not settings applied to its children.
            Logger.Print($"childAlignment {vg.childAlignment} " +
                         $"childControlHeight {vg.childControlHeight} " +
                         $"childControlWidth {vg.childControlWidth} " +
                         $"childForceExpandHeight {vg.childForceExpandHeight} " +
                         $"childForceExpandWidth {vg.childForceExpandWidth} " +
                         $"flexibleHeight {vg.flexibleHeight} " +
                         $"flexibleWidth {vg.flexibleWidth}");
        }
    }
}
