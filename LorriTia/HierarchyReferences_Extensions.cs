/*
 * Checks whether a HierarchyReferences holds an entry with the exact given name whose behaviour is
 * of type T.
 */
namespace LorriTia
{
    internal static class HierarchyReferences_Extensions
    {
        internal static bool Has<T>(this HierarchyReferences @ref, string name)
        {
            foreach (var reference in @ref.references)
            {
                if (reference.Name == name)
                {
                    // A name match with a different type keeps scanning, so a later entry with the
                    // same name can still match. The result is false when nothing matches.
                    if (reference.behaviour is T)
                        return true;
                }
            }

            return false;
        }
    }
}
