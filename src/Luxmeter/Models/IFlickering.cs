namespace Luxmeter.Models
{
    /// <summary>
    /// Marks the models shown as pages of the flicker tab (FlickeringModel.FlickeringModels).
    /// </summary>
    public interface IFlickering
    {
    }
}
