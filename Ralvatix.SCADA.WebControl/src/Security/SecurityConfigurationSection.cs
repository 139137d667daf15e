/*
 * Stores user accounts (name, password salt and hash, administrator flag) in a section of the
 * application configuration file, and keeps an in-memory name-to-user dictionary that is filled
 * from and written back to that section. Users.Load reads each configuration element into a User,
 * and Users.Save clears the element collection and rebuilds it from the dictionary. Between those
 * two calls, adds, removes and renames work only on the dictionary, so changes reach the
 * configuration only after Save and whatever persists the section afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.WebControl.Security
{
    public class UserConfigurationElement : ConfigurationElement
    {
        /// <summary>
        /// These constants are the XML attribute names; each is used both in the
        /// ConfigurationProperty attribute and in the indexer, so the two must stay identical.
        /// </summary>
        private const string _name = "name";
        private const string _passwordHash = "passwordHash";
        private const string _passwordSalt = "passwordSalt";
        private const string _isAdministrator = "isAdministrator";

        [ConfigurationProperty(_name, IsRequired = true, IsKey = true)]
        public string Name
        {
            get
            {
                return (string)this[_name];
            }
            set
            {
                this[_name] = value;
            }
        }

        [ConfigurationProperty(_passwordHash, IsRequired = true, IsKey = false)]
        public string PasswordHash
        {
            get
            {
                return (string)this[_passwordHash];
            }
            set
            {
                this[_passwordHash] = value;
            }
        }

        [ConfigurationProperty(_passwordSalt, IsRequired = true, IsKey = false)]
        public string PasswordSalt
        {
            get
            {
                return (string)this[_passwordSalt];
            }
            set
            {
                this[_passwordSalt] = value;
            }
        }

        /// <summary>
        /// Not required, so a user entry may leave out isAdministrator; the getter then casts
        /// whatever default the configuration system supplies for the property.
        /// </summary>
        [ConfigurationProperty(_isAdministrator, IsRequired = false, IsKey = false)]
        public bool IsAdministrator
        {
            get
            {
                return (bool)this[_isAdministrator];
            }
            set
            {
                this[_isAdministrator] = value;
            }
        }
    }

    public class Users
    {
        /// <summary>
        /// Keyed by user name with the default string comparer, so names are case-sensitive and
        /// "Admin" and "admin" are different users.
        /// </summary>
        private IDictionary<string, User> _nameToUserDictionary = new Dictionary<string, User>();

        public Users()
        {
        }

        public Users(UserConfigurationElementCollection userConfigurationElementCollection)
        {
            Load(userConfigurationElementCollection);
        }

        public User this[string userName]
        {
            get { return GetUser(userName); }
        }

        /// <summary>
        /// Clears first, so calling Load again replaces the contents rather than merging. If two
        /// elements share a name, Add throws partway through and the dictionary holds only the
        /// users read before that point.
        /// </summary>
        public void Load(UserConfigurationElementCollection userConfigurationElementCollection)
        {
            // Remove all
            _nameToUserDictionary.Clear();
            // Load values from object collection
            foreach (UserConfigurationElement elem in userConfigurationElementCollection)
            {
                // Salt comes first and hash second here, matching the Password constructor's
                // parameter order.
                var user = new User(elem.Name, new Password(elem.PasswordSalt, elem.PasswordHash), elem.IsAdministrator);
                Add(user);
            }
        }

        /// <summary>
        /// The target collection is emptied before writing, so users removed from the dictionary
        /// disappear from the configuration. Entries are written in dictionary enumeration order.
        /// </summary>
        public void Save(UserConfigurationElementCollection userConfigurationElementCollection)
        {
            // Remove all
            userConfigurationElementCollection.Clear();
            // Save values from dictionary
            foreach (var user in _nameToUserDictionary.Values)
            {
                var elem = new UserConfigurationElement();
                elem.Name = user.Name;
                elem.PasswordSalt = user.Password.Salt;
                elem.PasswordHash = user.Password.Hash;
                elem.IsAdministrator = user.IsAdministrator;
                userConfigurationElementCollection.Add(elem);
            }
        }

        public void Add(User user)
        {
            // Dictionary.Add throws ArgumentException when the name already exists; Update depends
            // on this throw to restore the old entry.
            _nameToUserDictionary.Add(user.Name, user);
        }

        public void Add(string name, Password password, bool isAdministrator)
        {
            User d = new User(name, password, isAdministrator);
            Add(d);
        }

        public void Add(string name, char[] password, bool isAdministrator)
        {
            Add(name, new Password(password), isAdministrator);
        }

        /// <summary>
        /// An unknown name is ignored without error.
        /// </summary>
        public void Remove(string name)
        {
            if (_nameToUserDictionary.Keys.Contains(name))
            {
                _nameToUserDictionary.Remove(name);
            }
        }

        public void Remove(User user)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            Remove(user.Name);
        }

        /// <summary>
        /// If oldName is not present, nothing happens: the new user is not added and no exception
        /// is raised.
        /// </summary>
        public void Update(string oldName, User user)
        {
            if (_nameToUserDictionary.Keys.Contains(oldName))
            {
                // The old entry is removed before the new one is added, so keeping the same name
                // works. If the new name belongs to another user, Add throws and the old entry is
                // put back.
                var oldUser = _nameToUserDictionary[oldName];
                _nameToUserDictionary.Remove(oldName);
                try
                {
                    Add(user);
                }
                catch
                {
                    _nameToUserDictionary.Add(oldName, oldUser);
                    throw;
                }
            }
        }

        public void Update(string oldName, string name, Password password, bool isAdministrator)
        {
            User d = new User(name, password, isAdministrator);
            Update(oldName, d);
        }

        public void Update(string oldName, string name, char[] password, bool isAdministrator)
        {
            Update(oldName, name, new Password(password), isAdministrator);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing. The indexer calls this method, so
        /// users["x"] also yields null.
        /// </summary>
        public User GetUser(string name)
        {
            if (_nameToUserDictionary.Keys.Contains(name))
            {
                return _nameToUserDictionary[name];
            }
            return null;
        }

        public bool Contains(string name)
        {
            return _nameToUserDictionary.Keys.Contains(name);
        }

        public int Count
        {
            get
            {
                return _nameToUserDictionary.Count;
            }
        }

        /// <summary>
        /// Counted by a full scan on every read, so the cost grows with the number of users.
        /// </summary>
        public int AdministratorsCount
        {
            get
            {
                int counter = 0;
                foreach(var user in _nameToUserDictionary.Values)
                {
                    if (user.IsAdministrator)
                    {
                        counter++;
                    }
                }
                return counter;
            }
        }

        /// <summary>
        /// Returns the dictionary's live Values view, not a copy. Later changes show up in it, and
        /// adding or removing users while it is being enumerated throws InvalidOperationException.
        /// </summary>
        public IEnumerable<User> GetUsersList()
        {
            return _nameToUserDictionary.Values;
        }
    }

    /// <summary>
    /// Collection of users that can be configured in the application configuration file. Add/Clear configuration tags should be used to modify it.
    /// </summary>
    public class UserConfigurationElementCollection : TypedConfigurationElementCollection<UserConfigurationElement>
    {
        /// <summary>
        /// The element name is the collection key, so removeUser and duplicate detection in the
        /// configuration file match entries by name.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((UserConfigurationElement)element).Name;
        }
    }

    /// <summary>
    /// Section in application configuration where users can be configured.
    /// </summary>
    public class SecurityConfigurationSection : ConfigurationSection
    {
        private const string _usersPropertyName = "users";

        public SecurityConfigurationSection()
        {
            // MachineToLocalUser lets this section be defined in machine, application,
            // roaming-user and local-user configuration files.
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
        }

        [ConfigurationProperty(_usersPropertyName, IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(UserConfigurationElementCollection), AddItemName = "addUser", ClearItemsName = "clearUsers", RemoveItemName = "removeUser")]
        public UserConfigurationElementCollection Users
        {
            get
            {
                return (UserConfigurationElementCollection)this[_usersPropertyName];
            }
        }
    }
}
