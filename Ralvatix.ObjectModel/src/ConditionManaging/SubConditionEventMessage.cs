using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ConditionManaging.TypeConverters;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
	/// <summary>
	/// Represent message of <see cref="SubCondition"/>.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof ( SubConditionEventMessageTypeConverter ) )]
	public sealed class SubConditionEventMessage : IEquatable<SubConditionEventMessage>, ISerializable
	{
		private static readonly string s_defaultMessageText = Strings.DefaultEventCategory;

		/// <summary>
		/// Gets default message.
		/// </summary>
		public static SubConditionEventMessage Default { get { return new SubConditionEventMessage( s_defaultMessageText, null ); } }

		/// <summary>
		/// Gets message text.
		/// </summary>
		public String MessageText { get; private set; }

		/// <summary>
		/// Gets message identifier in the dictionary.
		/// </summary>
		public Int32 DictionaryId { get; private set; }

		/// <summary>
		/// Gets message arguments list.
		/// </summary>
		public List<String> Arguments { get; private set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="messageText">Message text.</param>
		/// <param name="args">Message arguments list.</param>
		public SubConditionEventMessage( String messageText, List<String> args )
		{
			Constraints.CheckNotNullOrEmpty( messageText, "messageText" );
			MessageText = messageText;
			DictionaryId = -1;
			// Unlike the id constructor, the caller's list is kept by reference, not copied.
			if ( args == null ) Arguments = new List<String>();
			else Arguments = args;
		}

		/// <summary>
		/// Consturctor.
		/// </summary>
		/// <param name="dictionaryId">Message identifier.</param>
		/// <param name="args">Message arguments list.</param>
		public SubConditionEventMessage( Int32 dictionaryId, List<String> args )
		{
			// Negative ids are rejected because -1 marks a free-text message throughout this
			// class.
			if ( dictionaryId < 0 ) throw new ArgumentOutOfRangeException( "dictionaryId" );
			DictionaryId = dictionaryId;
			// Id messages always carry empty text, so equal ids also give equal hash codes.
			MessageText = String.Empty;

			// The arguments are copied, so later changes to the caller's list do not show here.
			if ( args != null && args.Count > 0 )
			{
				Arguments = new List<String>();
				Arguments.AddRange( args );
			}
			else Arguments = new List<String>();
		}

		/// <summary>
		/// Private deserialization constructor. Used to support binary deserialization by <see cref="ISerializable"/>
		/// interface.
		/// </summary>
		private SubConditionEventMessage( SerializationInfo info, StreamingContext context )
		{
			Constraints.CheckNotNull(info, "info");
			// The key names must match those written in GetObjectData.
			MessageText = info.GetString("Name");
			DictionaryId = info.GetInt32("DictionaryId");
			// Older streams may lack "Arguments"; these deserialize with an empty list.
			Arguments = SerializationUtilities.IsValueExists( info, "Arguments" ) ? (List<String>)info.GetValue( "Arguments", typeof ( List<String> ) ) : new List<String>();
		}

		/// <summary>
		/// Gets event message from the alarm dictionary.
		/// </summary>
		/// <param name="alarmManager">Alarm manager.</param>
		public DictionaryEvent GetEventMessage(IAlarmManager alarmManager)
		{
			Constraints.ParameterNotNull(alarmManager, "alarmManager");

			//perform search in alarm dictionary.
			if (DictionaryId > -1) return alarmManager.EventsDictionary.GetEvent(DictionaryId);

			//Return null if unique text doesnt set.
			if (MessageText.Length <= 0)
				return null;

			// Free text matches the first dictionary event whose message is equal, or returns null
			// if none matches.
			return alarmManager.EventsDictionary.Events.Values.FirstOrDefault(
				category => category.Message == MessageText);
		}

		/// <summary>
		/// Compares instance to another object.
		/// </summary>
		public Boolean Equals(SubConditionEventMessage other)
		{
			if (other == null) return false;
			// Arguments are never compared: two messages with the same id or text are equal
			// whatever their arguments.
			if (DictionaryId == -1)
			{
				//compare message by message texts.
				if (other.DictionaryId != -1) return false;
				return other.MessageText == MessageText;
			}

			//Compare by ids.
			return DictionaryId == other.DictionaryId;
		}

		public override String ToString()
		{
			if (DictionaryId != -1)
			{
				String arguments;
				if (Arguments.Count > 0)
				{
					//Create arguments string.
					arguments = String.Empty;
					// Arguments are joined by commas with no spaces, e.g. ["a", "b"] gives "a,b".
					for (Int32 i = 0; i < Arguments.Count; i++)
					{
						arguments += Arguments[i];
						if ( i != Arguments.Count - 1 ) arguments += ",";
					}
					return String.Format(Strings.IdInMessageDictionaryWithArguments, DictionaryId, arguments);
				}
				return String.Format(Strings.IdInMessageDictionary, DictionaryId);
			}
			return MessageText;
		}

		/// <summary>
		/// Used to implement serialization logic by <see cref="ISerializable"/> interface.
		/// </summary>
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			Constraints.CheckNotNull(info, "info");
			info.AddValue("Name", MessageText);
			info.AddValue("DictionaryId", DictionaryId);
			info.AddValue( "Arguments", Arguments, typeof ( List<String> ) );
		}

		/// <summary>
		/// Compares one SubConditionEventMessage instance to another.
		/// </summary>
		/// <param name="mes1">Message instance to compare to.</param>
		/// <param name="mes2">Another instance.</param>
		/// <returns><c>True</c> means that messages are equal.</returns>
		public static Boolean operator ==(SubConditionEventMessage mes1, SubConditionEventMessage mes2)
		{
			// Static object.Equals handles nulls, so two nulls are equal and a single null is not.
			return Equals(mes1, mes2);
		}

		/// <summary>
		/// Compares one SubConditionEventMessage instance to another.
		/// </summary>
		/// <param name="mes1">Message instance to compare to.</param>
		/// <param name="mes2">Another instance.</param>
		/// <returns><c>True</c> means that messages are different.</returns>
		public static Boolean operator !=(SubConditionEventMessage mes1, SubConditionEventMessage mes2)
		{
			return !(mes1 == mes2);
		}

		/// <summary>
		/// Compares instance to another object.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// The type must match exactly, not just be assignable.
			return obj.GetType() == typeof(SubConditionEventMessage) && Equals((SubConditionEventMessage)obj);
		}

		/// <summary>
		/// Gets current instance hash code.
		/// </summary>
		public override Int32 GetHashCode()
		{
			unchecked
			{
				// In free-text mode DictionaryId is -1, so the XOR inverts every bit of the
				// shifted text hash.
				return ((MessageText != null ? MessageText.GetHashCode() : 0) * 397) ^ DictionaryId;
			}
		}
	}
}
