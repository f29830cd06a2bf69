/*
 * Layout choice for CreatePanel; SingleElement adds no layout group.
 */
namespace LorriTia
{
    public enum UIElementPanelType
    {
        VerticalGroup, 
        HorizontalGroup,
        SingleElement
    }
}
