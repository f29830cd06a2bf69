/*
 * Forwards PrintChildren from any Unity component to its GameObject, passing the same flag and
 * offset unchanged.
 */
namespace LorriTia
{
    public static class Component_Extensions
    {
        public static void PrintChildren(this UnityEngine.Component component, bool printComponents = true, int offset = 0)
        {
            component.gameObject.PrintChildren(printComponents, offset);
        }
    }
}
