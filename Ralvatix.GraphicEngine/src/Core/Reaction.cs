// Missing from the first commit: a reaction (events that run an algorithm) and an animation
// (an algorithm driving a property), written from their callers in 014.
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;

namespace Ralvatix.GraphicEngine.Algorithms.Reactions
{
	/// <summary>
	/// Runs its algorithm when one of its events is raised.
	/// </summary>
	[Serializable]
	public class Reaction : ICloneable, IAlgorithmContainer, Ralvatix.Tools.IHasOwner, Ralvatix.Tools.IDirtyState, Ralvatix.Tools.TreeWalking.IVisitable, ICustomSerializable
	{
		private EventCollection m_events = new EventCollection();
		private Algorithm m_algorithm;
		private string m_name = Resources.Strings.Reaction;

		private Ralvatix.Tools.Security.SecurityObjectCollection m_securityObjects;

		/// <summary>Who may fire the reaction (null: everybody).</summary>
		public Ralvatix.Tools.Security.SecurityObjectCollection SecurityObjects
		{
			get { return m_securityObjects; }
			set { m_securityObjects = value; }
		}
		[NonSerialized]
		private IReactionContainer m_reactionContainer;
		[NonSerialized]
		private IScriptModuleClient m_client;

		[field: NonSerialized]
		public event EventHandler AlgorithmChanged;

		public EventCollection Events
		{
			get { return m_events; }
		}

		public Algorithm Algorithm
		{
			get { return m_algorithm; }
			set
			{
				m_algorithm = value;
				UpdateScript();
				if (AlgorithmChanged != null)
				{
					AlgorithmChanged(this, EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		public IReactionContainer ReactionContainer
		{
			get { return m_reactionContainer; }
			set
			{
				m_reactionContainer = value;
				if (m_client == null)
				{
					m_client = value as IScriptModuleClient;
					UpdateScript();
				}
			}
		}

		/// <summary>The primitive whose script runs the reaction.</summary>
		[Browsable(false)]
		public IScriptModuleClient Client
		{
			get { return m_client ?? m_reactionContainer as IScriptModuleClient; }
			set { m_client = value; }
		}

		/// <summary>The primitive the algorithm container belongs to (its client).</summary>
		object Ralvatix.Tools.IHasOwner.Owner
		{
			get { return Client; }
		}

		/// <summary>The changed state of the mimic the client stands on; setting it marks that mimic changed.</summary>
		bool Ralvatix.Tools.IDirtyState.IsDirty
		{
			get
			{
				Primitive primitive = Client as Primitive;
				return primitive != null && primitive.Mnemoscheme != null && primitive.Mnemoscheme.IsDirty;
			}
			set
			{
				Primitive primitive = Client as Primitive;
				if (primitive != null && primitive.Mnemoscheme != null)
				{
					primitive.Mnemoscheme.IsDirty = value;
				}
			}
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>"client.Reaction.name": the name the script browser shows and the show-script helpers look for.</summary>
		public string FullName
		{
			get { return Client == null ? m_name : ClientName(Client) + "." + Resources.Strings.Reaction + "." + m_name; }
		}

		public string DisplayName
		{
			get { return m_algorithm == null ? m_name : m_name + " (" + m_algorithm.DefaultName + ")"; }
		}

		internal static string ClientName(IScriptModuleClient client)
		{
			Ralvatix.Tools.INamed named = client as Ralvatix.Tools.INamed;
			return named != null ? named.Name : client.GetPath(PathType.Name);
		}

		public bool IsVisibleName
		{
			get { return true; }
		}

		/// <summary>True when one of its events is a mouse button event.</summary>
		[Browsable(false)]
		public bool IsMouseButtonHandled
		{
			get
			{
				foreach (Event e in m_events)
				{
					if (Array.IndexOf(ReactionsManager.MouseButtonEvents, e.OwnerEventName) >= 0)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>The name shown for the reaction in tool tips and messages.</summary>
		[Browsable(false)]
		public string ToolTipName
		{
			get { return DisplayName; }
		}

		[NonSerialized]
		private bool m_isTemporaryStopped;

		/// <summary>True while the reaction is stopped for a time (its actions are then refused).</summary>
		[Browsable(false)]
		public bool IsTemporaryStopped
		{
			get { return m_isTemporaryStopped; }
			set { m_isTemporaryStopped = value; }
		}

		[NonSerialized]
		private bool m_turnOffUIInteractive;

		/// <summary>Set where no operator sees the mimic: an algorithm that needs to interact with the UI then gives no script.</summary>
		[Browsable(false)]
		public bool TurnOffUIInteractive
		{
			get { return m_turnOffUIInteractive; }
			set { m_turnOffUIInteractive = value; }
		}

		/// <summary>The algorithm's script code (empty without an algorithm, or for one needing the UI once that is turned off).</summary>
		public string GetScript()
		{
			if (m_algorithm == null || (m_turnOffUIInteractive && Attribute.GetCustomAttribute(m_algorithm.GetType(), typeof(NeedToInteractWithUIAttribute)) != null))
			{
				return string.Empty;
			}
			return m_algorithm.GenerateScript();
		}

		/// <summary>Hands the algorithm its client and owner, so its script is built for that client.</summary>
		public void UpdateScript()
		{
			if (m_algorithm != null)
			{
				m_algorithm.Owner = this;
				m_algorithm.Client = Client;
			}
		}

		/// <summary>Down to its algorithm (the verification and the script-name walks reach it so), up to its client.</summary>
		public void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
		{
			visitor.Visit(this, visitor.IsGoChild() ? (m_algorithm == null ? new object[0] : new object[] { m_algorithm }) : new object[] { Client });
		}

		/// <summary>Written with its primitive in the mimic's own format (saved projects, the mimics the web worker gets).</summary>
		public void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(m_name);
			serializer.WriteCollection((IList) m_events);
			serializer.Write(m_algorithm);
			serializer.Write(m_securityObjects);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			m_name = deserializer.ReadString();
			deserializer.ReadCollection((IList) m_events);
			m_algorithm = deserializer.ReadObject<Algorithm>();
			m_securityObjects = deserializer.ReadObject<Ralvatix.Tools.Security.SecurityObjectCollection>();
			UpdateScript();
		}

		public object Clone()
		{
			Reaction clone = (Reaction) MemberwiseClone();
			clone.m_events = (EventCollection) m_events.Clone();
			clone.m_algorithm = m_algorithm == null ? null : (Algorithm) m_algorithm.Clone();
			clone.m_reactionContainer = null;
			clone.m_client = null;
			clone.AlgorithmChanged = null;
			return clone;
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}
}

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Drives the property <see cref="Name"/> of its client by its algorithm.
	/// </summary>
	[Serializable]
	public class Transformation : ICloneable, IAlgorithmContainer, Ralvatix.Tools.IHasOwner, Ralvatix.Tools.IDirtyState, Ralvatix.Tools.TreeWalking.IVisitable, ICustomSerializable
	{
		private string m_name;
		private Algorithm m_algorithm;
		[NonSerialized]
		private IScriptModuleClient m_client;

		[field: NonSerialized]
		public event EventHandler AlgorithmChanged;

		public Transformation(string name)
		{
			m_name = name;
			PropertyDisplayName = name;
		}

		private Transformation()
		{
		}

		/// <summary>Animation of the property <paramref name="propertyName"/> of <paramref name="owner"/>.</summary>
		public static Transformation Create(object owner, string propertyName)
		{
			Transformation transformation = new Transformation(propertyName);
			PropertyDescriptor property = TypeDescriptor.GetProperties(owner)[propertyName];
			transformation.PropertyDisplayName = property == null ? propertyName : property.DisplayName;
			transformation.m_client = owner as IScriptModuleClient;
			return transformation;
		}

		/// <summary>Name of the driven property.</summary>
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>"client.Transformation.name": the name the script browser shows and the show-script helpers look for.</summary>
		public string FullName
		{
			get { return m_client == null ? m_name : Algorithms.Reactions.Reaction.ClientName(m_client) + "." + Resources.Strings.Transformation + "." + m_name; }
		}

		public string PropertyDisplayName { get; set; }

		public string DisplayName
		{
			get { return PropertyDisplayName; }
		}

		[Browsable(false)]
		public IScriptModuleClient Client
		{
			get { return m_client; }
			set { m_client = value; }
		}

		/// <summary>The primitive the algorithm container belongs to (its client).</summary>
		object Ralvatix.Tools.IHasOwner.Owner
		{
			get { return Client; }
		}

		/// <summary>The changed state of the mimic the client stands on; setting it marks that mimic changed.</summary>
		bool Ralvatix.Tools.IDirtyState.IsDirty
		{
			get
			{
				Primitive primitive = Client as Primitive;
				return primitive != null && primitive.Mnemoscheme != null && primitive.Mnemoscheme.IsDirty;
			}
			set
			{
				Primitive primitive = Client as Primitive;
				if (primitive != null && primitive.Mnemoscheme != null)
				{
					primitive.Mnemoscheme.IsDirty = value;
				}
			}
		}

		public Algorithm Algorithm
		{
			get { return m_algorithm; }
			set
			{
				m_algorithm = value;
				UpdateScript();
				if (AlgorithmChanged != null)
				{
					AlgorithmChanged(this, EventArgs.Empty);
				}
			}
		}

		public bool IsVisibleName
		{
			get { return true; }
		}

		/// <summary>The algorithm's script code (empty without an algorithm); where it computes the value
		/// (<see cref="Algorithm.Value"/>), the value goes to the driven property, found by name as the algorithms read it.</summary>
		public string GetScript()
		{
			string script = m_algorithm == null ? string.Empty : m_algorithm.GenerateScript();
			if (script.Contains(Algorithm.Value))
			{
				script += "System.ComponentModel.TypeDescriptor.GetProperties(Client)[\"" + m_name + "\"].SetValue(Client, " + Algorithm.Value + ");\n";
			}
			return script;
		}

		/// <summary>Hands the algorithm its client, owner and driven property, so its script is built for them.</summary>
		public void UpdateScript()
		{
			if (m_algorithm != null)
			{
				m_algorithm.Owner = this;
				m_algorithm.Client = m_client;
				m_algorithm.PropertyName = m_name;
			}
		}

		/// <summary>Down to its algorithm (the verification and the script-name walks reach it so), up to its client.</summary>
		public void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
		{
			visitor.Visit(this, visitor.IsGoChild() ? (m_algorithm == null ? new object[0] : new object[] { m_algorithm }) : new object[] { Client });
		}

		/// <summary>Written with its primitive in the mimic's own format (saved projects, the mimics the web worker gets); the primitive hands it its client when read.</summary>
		public void Serialize(ICustomSerializer serializer)
		{
			serializer.Write(m_name);
			serializer.Write(PropertyDisplayName);
			serializer.Write(m_algorithm);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			m_name = deserializer.ReadString();
			PropertyDisplayName = deserializer.ReadString();
			m_algorithm = deserializer.ReadObject<Algorithm>();
		}

		public object Clone()
		{
			Transformation clone = (Transformation) MemberwiseClone();
			clone.m_algorithm = m_algorithm == null ? null : (Algorithm) m_algorithm.Clone();
			clone.AlgorithmChanged = null;
			return clone;
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}
}
