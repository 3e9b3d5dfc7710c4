namespace NotteWindow
{
    public partial class App : System.Windows.Application
    {
    }
}
