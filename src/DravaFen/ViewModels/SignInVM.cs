using GalaSoft.MvvmLight;
using DravaFen.Services;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// The sign-in view's model, over the log-in service.
    /// </summary>
    public class SignInVM : ObservableObject
    {
        public SignInVM(StreamLogInService streamLogInService)
        {
        }
    }
}
