namespace Scales.ViewModel
{
    /// <summary>
    /// The shared message service that ViewModelLocator registers and hands out through Messages.
    /// </summary>
    public class MessageManager
    {
    }
}
