namespace Luxmeter.Models
{
    /// <summary>
    /// Marks the models shown as pages of the photometry tab (PhotometryModel.PhotometryModels).
    /// </summary>
    public interface IPhotometry
    {
    }
}
