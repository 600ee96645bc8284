using System.Windows;

namespace Scales
{
    public partial class App : Application
    {
    }
}
