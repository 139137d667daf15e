/*
 * Read-only bound value that gives the name of the last logged-in project user from the project's
 * ILoginUser service. The user is fetched lazily and cached, then replaced on each
 * LoginUserChanged event. An event is forwarded as a value change only when its action matches the
 * action set on the binder's LastLoginUserLocator. SetValue discards writes.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.Binding
{
    public sealed class LastLoginUserBoundValue:BoundValue
    {
        private IProjectUser projectUser;

        public LastLoginUserBoundValue(ObjectBinder binder)
            :base(binder)
        {
 
        }
        public override void SetValue(AttributeValue value)
        {
        }

        public override AttributeValue GetValue()
        {
            // Until a user is found, each read asks the service again; after that the cached user
            // is kept until an event replaces it.
            if (projectUser == null)
            {
                ILoginUser loginUser = GetLoginService();
                if (loginUser != null)
                {
                    projectUser = loginUser.LastUser;
                }
            }
            if(projectUser!=null)
            {
                return new AttributeValue(projectUser.Name);
            }
            // No project, no login service or no user gives an empty value.
            return new AttributeValue();
            
        }

        protected override void AdviseToDataSource()
        {
            ILoginUser loginUser = GetLoginService();
            if (loginUser != null)
            {
                loginUser.LoginUserChanged += OnLoginUserChanged;
            }
        }

        protected override void UnadviseFromDataSource()
        {
            ILoginUser loginUser = GetLoginService();
            if (loginUser != null)
            {
                loginUser.LoginUserChanged -= OnLoginUserChanged;
            }
        }

        private void OnLoginUserChanged(object sender, UserEventArgs e)
        {
            // The cache is updated for every event, even those that the action filter below does
            // not forward.
            this.projectUser = e.User;
            // The binder must have been built with a LastLoginUserLocator, otherwise this cast
            // throws.
            LastLoginUserLocator locator = (LastLoginUserLocator) Binder.Locator;
            if (UserActionHelper.Is(locator.Action, e.Action))
            {
                OnValueChanged(sender);
            }
        }
        private static ILoginUser GetLoginService()
        {
            Project project = Project.Instance;
            if (project == null)
            {
                return null;
            }
            // Yields null when the project has no ILoginUser service registered.
            return project.GetService(typeof(ILoginUser)) as ILoginUser;
        }
    }
}
