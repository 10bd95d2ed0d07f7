/*
 * Declares an empty dashboard view model with no members.
 */
namespace ZenneLix.ViewModels
{
    public class DashboardViewModel
    {
    }
}
