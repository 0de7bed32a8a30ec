/*
 * Holds the credentials that AuthDialog reads back, raising a change notification on every set,
 * even when the value is unchanged.
 */
namespace SytaNia.Desktop.Reunion.Dialog
{
    public class AuthModel : global::SytaNia.Desktop.Reunion.Pages.BaseViewModel
    {
        private string username;
        private string password;

        public string Username {
            get { return username; }
            set { username = value; NotifyPropertyChanged("Username"); }
        }
        public string Password
        {
            get { return password; }
            set { password = value; NotifyPropertyChanged("Password"); }
        }
    }
}
