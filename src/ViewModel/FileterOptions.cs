namespace Scales.ViewModel
{
    public class FileterOptions
    {
    }
}
