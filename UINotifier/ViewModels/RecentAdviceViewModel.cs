using System.Collections.ObjectModel;
using System.Linq;
using AdviceManagement.Helpers;
using AdviceManagement.Interfaces;
using UINotifier.Helper;
using UINotifier.Interfaces;
using UINotifier.Models;

namespace UINotifier.ViewModels
{
    public class RecentAdviceViewModel : ViewModelBase, IRecentAdvice
    {
        /// <summary>
        /// Field initialisers run before either constructor, so this is set even when Initialize is
        /// skipped.
        /// </summary>
        private IDataAccess _dataAccess = DataAccessLayer.Instance;
        private ObservableCollection<AppAdvice> _recentAdvices = new ObservableCollection<AppAdvice>();

        /// <summary>
        /// The newest advice, newest first.
        /// </summary>
        public ObservableCollection<AppAdvice> RecentAdvices
        {
            get => _recentAdvices;
            // Replacing the whole collection must raise RecentAdvices, or bindings keep showing
            // the old instance.
            set
            {
                _recentAdvices = value;
                NotifyPropertyChanged("RecentAdvices");
            }
        }

        public RecentAdviceViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// This overload does not call Initialize, unlike the parameterless constructor.
        /// </summary>
        public RecentAdviceViewModel(bool isMenuClick) { }

        public void Initialize()
        {
            // This builds a new collection rather than filling the old one, and the setter then
            // announces the change. Number is stored as text in IdNumber.
            RecentAdvices = new ObservableCollection<AppAdvice>(_dataAccess.SelectAllRecentAdv().Select(a => new AppAdvice
            {
                ID = a.ID,
                IdNumber = a.Number.ToString(),
                MatchAdvice = a.Message,
                SubAdvice = a.SubMessage,
                MatchShortcut = a.Shortcut,
                AppName = a.AppName,
                AppPath = a.AppPath,
                Date = a.CreatedDate
            }));
        }
    }
}
