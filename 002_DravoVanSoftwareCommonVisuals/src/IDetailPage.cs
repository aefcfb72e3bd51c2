namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// A page shown in the host's detail area or settings, such as the options page a custom data type
    /// hands out (Fitness.CustomData.CustomDataTypeUI.IUIHandler). This library only passes it on.
    /// </summary>
    public interface IDetailPage
    {
    }
}
