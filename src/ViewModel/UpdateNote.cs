/*
 * Wraps one update line in an object so a list can bind to Text.
 */
namespace Scales.ViewModel
{
    public class UpdateNote
    {
        public string Text { get; set; }
    }
}
