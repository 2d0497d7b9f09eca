/*
 * Contract for items that carry a selected flag which can be both read and written.
 */
namespace Luxmeter.Models
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
