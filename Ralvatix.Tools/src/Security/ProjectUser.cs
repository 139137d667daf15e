/*
 * Holds one project user: its identity from the base element, its password hash, the ids of its
 * roles and role groups, and its domain login details. The constructors fill in defaults and then
 * all chain into the full constructor. Role and group membership is stored only as Guid lists, so
 * looking up the actual role objects is left to whoever owns those lists. For XML the lists are
 * exposed a second time as Guid arrays, because the list properties are marked XmlIgnore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using System.Xml.Serialization;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
    [Serializable]
    public class ProjectUser : ProjectSecurityElement, IProjectUser, IProjectRole
    {
        private byte[] m_hashPassword;
        private List<Guid> m_rolesId;
        private List<Guid> m_rolesGroupsId;
        private AuthenticationType m_authenticationType;
        private string m_domainName;
        private string m_domainUser;
        private AuthType m_authType;

        /// <summary>
        /// Both id lists are created here so that a user built without arguments, for example
        /// during deserialization, never has null membership lists.
        /// </summary>
        public ProjectUser()
        {
            m_rolesId = new List<Guid>();
            m_rolesGroupsId = new List<Guid>();
        }

        /// <summary>
        /// Turns the role and group objects into their ids with SecurityHelper.GetIdentifiers, so
        /// the user keeps only Guids and no references to those objects.
        /// </summary>
        public ProjectUser(Guid id, string name, byte[] hashPassword, AuthenticationType authenticationType, string description,
            IList<ProjectRole> roles, IList<ProjectRolesGroup> rolesGroups)
            : this(id, name, hashPassword, authenticationType, description, SecurityHelper.GetIdentifiers(roles), SecurityHelper.GetIdentifiers(rolesGroups))
        {
        }

        /// <summary>
        /// The same conversion as the overload above, with Local authentication as the default.
        /// </summary>
        public ProjectUser(Guid id, string name, byte[] hashPassword, string description, IList<ProjectRole> roles, IList<ProjectRolesGroup> rolesGroups)
            : this(id, name, hashPassword, AuthenticationType.Local, description, SecurityHelper.GetIdentifiers(roles), SecurityHelper.GetIdentifiers(rolesGroups))
        {
        }

        public ProjectUser(Guid id, string name, byte[] hashPassword, AuthenticationType authenticationType, string description, List<Guid> rolesId, List<Guid> rolesGroupsId)
            : base(id, name, description)
        {
            Constraints.CheckNotNullOrEmptyGuid(id, "id");
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(rolesId, "rolesId");
            Constraints.CheckNotNull(rolesGroupsId, "rolesGroupsId");
            // A hash is demanded only for Local authentication, so users of other authentication
            // types can be created with a null hash.
            if (authenticationType == AuthenticationType.Local)
            {
                Constraints.CheckNotNull(hashPassword, "hashPassword");
            }

            m_hashPassword = hashPassword;
            // The passed lists are stored as they are, so the caller and this user share them from
            // here on.
            m_rolesId = rolesId;
            m_rolesGroupsId = rolesGroupsId;
            m_authenticationType = authenticationType;
        }

        /// <summary>
        /// A local user with an empty description and fresh, empty role and group lists.
        /// </summary>
        public ProjectUser(Guid id, string name, byte[] hashPassword)
            : this(id, name, hashPassword, AuthenticationType.Local, string.Empty, new List<Guid>(), new List<Guid>())
        {
        }


        /// <summary>
        /// Creates new <see cref="ProjectUser"/>.
        /// </summary>
        /// <returns>New <see cref="ProjectUser"/>.</returns>
        public static ProjectUser Create()
        {
            // A fresh Guid, a default name from the resources and an empty but non-null hash,
            // which passes the check the Local constructor makes.
            return new ProjectUser(Guid.NewGuid(), Strings.NewProjectUserName, new byte[0]);
        }

        /// <summary>
        /// Hashes the specified password.
        /// </summary>
        /// <param name="password">Password to hash.</param>
        public void SetPassword(string password)
        {
            // A null password fails at ToCharArray before any hashing takes place.
            m_hashPassword = SecurityHelper.HashPassword(password.ToCharArray());
        }

        #region IProjectUser, IProjectRole Members
        [XmlIgnore]
        public IEnumerable<Guid> Roles
        {
            // Returns the live list as IEnumerable, so callers see later changes to the
            // membership.
            get { return m_rolesId; }
        }

        [XmlIgnore]
        public IEnumerable<Guid> RoleGroups
        {
            get { return m_rolesGroupsId; }
        }

        [XmlIgnore]
        public List<Guid> RolesId
        {
            get { return m_rolesId; }
            set { m_rolesId = value; }
        }

        [XmlIgnore]
        public List<Guid> RolesGroupsId
        {
            get { return m_rolesGroupsId; }
            set { m_rolesGroupsId = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Guid[] RolesGroups_Id
        {
            // The getter returns a copy, so editing the array leaves the user unchanged, and the
            // setter wraps the given array in a new list. XmlSerializer reads and writes group
            // membership through this property.
            get { return m_rolesGroupsId.ToArray(); }
            set { m_rolesGroupsId = new List<Guid>(value); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Guid[] Roles_Id
        {
            // Works the same way as RolesGroups_Id, here for role ids.
            get { return m_rolesId.ToArray(); }
            set { m_rolesId = new List<Guid>(value); }
        }

        public byte[] HashPassword
        {
            get { return m_hashPassword; }
            set { m_hashPassword = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public AuthenticationType AuthenticationType
        {
            get { return m_authenticationType; }
            set { m_authenticationType = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DomainName
        {
            get { return m_domainName; }
            set { m_domainName = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DomainUser
        {
            get { return m_domainUser; }
            set { m_domainUser = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public AuthType DomainAuthType
        {
            get { return m_authType; }
            set { m_authType = value; }
        }
        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            var result = (ProjectUser)base.Clone();
            // New lists are made so that changing the roles or groups of the clone leaves the
            // original untouched.
            result.m_rolesId = new List<Guid>(m_rolesId);
            result.m_rolesGroupsId = new List<Guid>(m_rolesGroupsId);
            return result;
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ProjectUser))
            {
                return false;
            }
            var user = obj as ProjectUser;
            // Only Id and Name are compared. Two users with the same id and name but different
            // hashes or roles count as equal.
            if (Id.Equals(user.Id) && Name.Equals(user.Name))
            {
                return true;
            }

            return false;
        }
    }
}
