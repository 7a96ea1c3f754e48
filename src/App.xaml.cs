using System.Windows;

namespace BrimeVik
{
    public partial class App : Application
    {
    }
}
