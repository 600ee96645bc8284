/*
 * Filter passed to the weighing log queries; OnlySaved starts true.
 */
namespace Scales.ViewModel
{
    public class FileterOptions
    {
        public bool OnlySaved { get; set; } = true;
    }
}
