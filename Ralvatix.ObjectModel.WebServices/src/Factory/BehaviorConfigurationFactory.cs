using System;
using System.Runtime.InteropServices;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServices.Factory
{
	/// <summary>
	/// Класс регистратор базовых поведений.
	/// Предназначен для создания и регистрации базовых поведений.
	/// </summary>
	[Guid("4E75EB7B-F8A0-4c21-A254-D3B4CAC83161")]
	public class BehaviorConfigurationFactory : BaseBehaviorFactory
	{
		/// <summary>
		/// Создает регистратор базовых поведений и регистрирует в нем настраиваемое поведение.
		/// </summary>
		protected internal BehaviorConfigurationFactory()
			: base()
		{
			// Only the custom behaviour is registered. Its descriptors are created through
			// CreateConfigCustomBehaviorDescriptor.
			RegisterBehavior(WebBehavior.Custom,
				typeof(BehaviorDescriptor).GUID,
				CreateConfigCustomBehaviorDescriptor);
		}

		#region BaseBehaviorFactory Members

		/// <summary>
		/// Идентификатор регистратора.
		/// </summary>
		/// <value>
		/// <summary>Идентификатор регистратора</summary>
		/// </value>
		public override Guid Id
		{
			get
			{
				// The id comes from the class's Guid attribute, so changing that attribute changes
				// the factory identity.
				return typeof(BehaviorConfigurationFactory).GUID;
			}
		}

		/// <summary>
		/// Имя регистратора.
		/// </summary>
		/// <value>
		/// <summary>Имя регистратора</summary>
		/// </value>
		public override string Name
		{
			get
			{
				return Strings.BehaviorConfigurationFactoryName;
			}
		}
		#endregion

		private IWebSvcBehaviorDescriptor CreateConfigCustomBehaviorDescriptor(IModelItemOwner owner)
		{
			return new BehaviorDescriptor(owner);
		}
	}
}
