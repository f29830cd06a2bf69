/*
 * Writes a ContentSizeFitter's vertical and horizontal fit modes as one line through Logger.Print,
 * for inspecting UI layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTia
{
    internal static class ContentSizeFitter_Extensions
    {
        internal static void Print(this ContentSizeFitter c)
        {
            Logger.Print($"verticalFit {c.verticalFit} " +
                         $"horizontalFit {c.horizontalFit} ");
        }
    }
}
