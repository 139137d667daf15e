using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;
using System.Xml.Serialization;
using System.Drawing;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers
{
	/// <summary>
	/// Представление в дереве менеджера проекта для коннектора WideTrack DA.
	/// </summary>
	internal sealed class WebServiceWideTrackDAConnectorViewController: WebServiceWideTrackDAGroupViewController
	{
		/// <summary>
		/// Идентификатор операции создания группы тегов.
		/// </summary>
		internal static readonly Guid CREATE_GROUP_VERB_ID = new Guid( "9AB2EAF5-09B7-42b2-94E8-A3D9BBDED916" );

		/// <summary>
		/// Идентификатор операции выбора сервера WideTrack
		/// </summary>
		internal static readonly Guid WEB_SERVICE_SELECTION_VERB_ID = new Guid( "1D45CB34-419C-412f-9CA5-67B59E46C315" );

		/// <summary>
		/// Идентификатор операции проверки тегов групп.
		/// </summary>
		internal static readonly Guid VERIFY_TAGS_VERB_ID = new Guid( "DF536EE4-AA01-4a03-B7FD-850752B69C84" );

		/// <summary>
		/// Максимальное число тегов, которое можно передать в веб сервис WideTrack
		/// </summary>
		private const int MAX_TAG_COUNT = 10000;

		/// <summary>
		/// Инициализирует прототип представления.
		/// </summary>
		protected override void InitializePrototype()
		{
			// The create verb is added before base initialization so it exists while the base sets
			// up its verbs.
			OriginalNewCommandVerbs.Add( new Verb( CREATE_GROUP_VERB_ID, Strings.CreateWebServiceWideTrackGroup, Strings.CreateWebServiceWideTrackGroupDescription, null ) );

			base.InitializePrototype();

			DefaultSmallIconIndex = RegisterSmallIcon( new Icon( LR.GetIcon( "WideTrackDAConnector.ico" ), 16, 16 ) );
		}

		/// <summary>
		/// Определяет индекс иконки зависящий от состояния объекта.
		/// </summary>
		public override int SmallIconIndex
		{
			get
			{
				return DefaultSmallIconIndex;
			}
		}

		/// <summary>
		/// Применимость операции для данного объекта.
		/// </summary>
		/// <param name="verb">Операция.</param>
		/// <returns>true - операция применима, false в противном случае.</returns>
		protected override bool IsVerbEnabledImpl( Verb verb )
		{
			// Every verb this class handles, and the library verb, is turned off for read-only
			// items.
			if( verb.Id == WEB_SERVICE_SELECTION_VERB_ID )
				return !IsModelItemReadOnly;

			if( verb.Id == CREATE_GROUP_VERB_ID )
				return !IsModelItemReadOnly;

			if( verb.Id == VERIFY_TAGS_VERB_ID )
				return !IsModelItemReadOnly;

			if( verb.Id == TaggedObjectHolderTreeNodeViewController.MakeLibraryVerbId )
				return !IsModelItemReadOnly;

			return base.IsVerbEnabledImpl( verb );
		}

		/// <summary>
		/// Реализует выполнение операции над данным объектом.
		/// </summary>
		/// <param name="verbId">Идентификатор операции.</param>
		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == WEB_SERVICE_SELECTION_VERB_ID)
			{
				SelectWebService();
				return;
			}

			if (verbId == CREATE_GROUP_VERB_ID)
			{
				CreateWebServiceGroup();
				return;
			}

			if (verbId == VERIFY_TAGS_VERB_ID)
			{
				VerifyTags();
				return;
			}

			base.DoVerbImpl( verbId );
		}

		/// <summary>
		/// Выполняет создание группы тегов веб-сервиса WideTrack.
		/// </summary>
		private void CreateWebServiceGroup()
		{
			// The new node is added inside the transaction, so leaving the dialog without OK
			// discards the group when the sequence is disposed uncommitted.
			using ( TransactionSequence sequence = TransactionSequence.Create( UndoPolicy.Current, Strings.WebServiceWideTrackGroupCreated ) )
			using ( PropertySheetSimpleDialog dialog = new PropertySheetSimpleDialog( IsModelItemReadOnly ) )
			{
				WebServiceWideTrackDAGroup newWebServiceWideTrackDAGroup = WebServiceWideTrackDAGroup.Create();

				var thisNode = ( ObjectTreeNode )ModelItem;
				// The default name is made unique among the names of sibling items.
				var name = Ralvatix.Tools.NameTemplates.NameGenerator.GetUniqueName( Strings.WebServiceWideTrackGroupDefaultName, thisNode.ChildItemsAsArray().OfType<INamed>().Select( n => n.Name ).ToList() );
				var newNode = ( ( TaggedObjectTree )thisNode.Tree ).CreateNode( name, newWebServiceWideTrackDAGroup );
				thisNode.Nodes.Add( newNode );

				dialog.Text = Strings.WebServiceWideTrackGroup;
				dialog.Icon = LR.GetIcon("OPCGroup.ico");

				var DAdWebServiceWideTrackDAGroupControl = new WebServiceWideTrackGroupControl( newWebServiceWideTrackDAGroup ) { Dock = DockStyle.Fill };

				dialog.SetControl( DAdWebServiceWideTrackDAGroupControl );
				if ( dialog.ShowDialog() == DialogResult.OK )
					sequence.Commit();
			}
		}

		/// <summary>
		/// Выполняет редактирование объекта.
		/// </summary>
		protected override void Edit()
		{
			var connector = ( WebServiceWideTrackDAConnectorObject )( ( ITaggedObjectTreeNode )ModelItem ).StoredObject;

			using ( var imageList = new ImageList() )
			using ( PropertySheetsDialog dialog = new PropertySheetsDialog( IsModelItemReadOnly ) )
			{
				imageList.Images.Add( LR.GetIcon( "Data.ico" ) );
				imageList.Images.Add( LR.GetIcon( "ClockWithTag.ico" ) );

				dialog.Text = Strings.WebServiceWideTrackDAConnectorSettings;
				dialog.UndoPolicy = UndoPolicy.Current;
				dialog.UndoMessage = Strings.WebServiceWideTrackConnectorChanged;
				dialog.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;

				var connectionControl = new WebServiceWideTrackDAConnectionControl { Dock = DockStyle.Fill, WebSvcManager = connector.GetWebServiceManager(), Connector = connector };
				dialog.PropertySheetContainerControl.PropertySheets.Add( connectionControl, Strings.WebServiceConnection, 0 );

				var callSettingsControl = new WebServiceWideTrackDACallSettingsControl( connector ) { Dock = DockStyle.Fill };
				dialog.PropertySheetContainerControl.PropertySheets.Add( callSettingsControl, Strings.WebServiceConnectorCalls, 1 );
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// Выполняет выбор веб-сервиса WideTrack.
		/// </summary>
		private void SelectWebService()
		{
			var connector = ( WebServiceWideTrackDAConnectorObject )( ( ITaggedObjectTreeNode )ModelItem ).StoredObject;

			using( PropertySheetSimpleDialog dialog = new PropertySheetSimpleDialog( IsModelItemReadOnly ) )
			{
				var connectionControl = new WebServiceWideTrackDAConnectionControl() { WebSvcManager = connector.GetWebServiceManager(), Connector = connector };

				dialog.ShowIcon = false;
				dialog.Text = Strings.WebServiceSelection;
				dialog.SetControl( connectionControl );
				if( dialog.ShowDialog() == DialogResult.OK )
				{
					// The three ids are written only on OK, so a cancelled dialog keeps the
					// previous connection.
					connector.WebServiceId = connectionControl.SelectedWebService.Id;
					connector.MetadataEndPointId = connectionControl.SelectedMetadataEndPoint.Id;
					connector.OperationalEndPointId = connectionControl.SelectedWorkerEndPoint.Id;
				} 
			}
		}

		/// <summary>
		/// Выполняет проверку тегов группы.
		/// </summary>
		private void VerifyTags()
		{
			var connectorNode = ( WebServiceWideTrackDAConnectorObject )( ( ITaggedObjectTreeNode )ModelItem ).StoredObject;

			VerifyTags( connectorNode, false );
		}

		/// <summary>
		/// Выполняет проверку тегов группы.
		/// </summary>
		/// <param name = "connector">Опрашиваемый коннектор.</param>
		/// <param name="showSuccessMessage">Выдовать сообщение об успешной проверке, в предположении, что все теги корректны.</param>
		private static void VerifyTags( WebServiceWideTrackDAConnectorObject connector, bool showSuccessMessage )
		{
			Constraints.ParameterNotNull( connector, "connector" );

			// Without an owning tree node there are no groups to collect, so verification is
			// skipped without any message.
			var members = connector.Owner as ObjectTreeNode;
			if( members == null )
				return ;

			//Показываем сообщение что нет связанного с коннектором веб-сервиса
			var webService = connector.GetWebService();
			if( webService == null )
			{
				// An empty WebServiceId means nothing was chosen; any other id means the chosen
				// service can no longer be found.
				using ( var dialog = new MessageDialog( connector.WebServiceId == Guid.Empty 
					? Strings.WebServiceNotSelected : string.Format( Strings.WebServiceNotFound, connector.WebServiceId ) ) )
					dialog.ShowDialog();

				return;
			}

			using ( var wtConfiguration = (IWtWebServiceConfiguration)webService.GetService( typeof( IWtWebServiceConfiguration ) ) )
			{

				var wtConfig = wtConfiguration.RuntimeDescriptor.QueryAsyncEndpointById_ConfigData( connector.MetadataEndPointId, connector.OperationalEndPointId );

				//Запрашиваем верификацию у веб-сервиса
				var wrongTags = new List<WtTagItemVerificationResult>();
				var tagWrongAndGroupMap = new Dictionary<ITaggedObject, IList<WtTagItemVerificationResult>>();
				// The connector is verified as a group in its own right, ahead of the non-folder
				// child groups of its tree node.
				var groups = new WebServiceWideTrackDAGroup[] { connector }.Concat( members.Nodes.Where( treeNode => !treeNode.IsFolder )
					.OfType<ITaggedObjectTreeNode>().Select( taggedNode => taggedNode.StoredObject ).OfType<WebServiceWideTrackDAGroup>() ).ToArray();

				// Step count for the progress UI: each group needs ceil(count / MAX_TAG_COUNT)
				// calls, for example 25000 tags make 3. The sum over all groups is the total
				// number of steps.
				int groupTagLen = groups.Sum( group => group.TagDescriptors.Count / MAX_TAG_COUNT + ( group.TagDescriptors.Count % MAX_TAG_COUNT == 0 ? 0 : 1 ) );

				using ( new AutoWaitCursor() )
				using ( new LongProcessUI( groupTagLen ) )
				{
					foreach (var treeNode in groups)
					{
						var groupWrongTags = VerifyTags((ITaggedObject)treeNode, wtConfig, wtConfiguration.ErrorProvider, MAX_TAG_COUNT);
						wrongTags.AddRange(groupWrongTags);
						// Results are keyed by group so that deletion later touches only the group
						// each failed tag came from.
						tagWrongAndGroupMap.Add(treeNode, groupWrongTags);
					}
				}

				if( wrongTags.Count == 0 )
				{
					if( showSuccessMessage )
						MessageBox.Show( Strings.CheckingWideTrackTagsWasSuccessful, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Information );
					return;
				}

				//Выдаем ошибки
				using ( var dialog = new ValidateWideTrackTagsDialog { ErrorProvider = wtConfiguration.ErrorProvider, WrongTags = wrongTags } )
				{
					// Tags are removed only after the user confirms the dialog; cancelling leaves
					// every group unchanged.
					if ( dialog.ShowDialog() == DialogResult.OK )
					{
						using ( new LongProcessUI( wrongTags.Count ) )
						using ( new AutoWaitCursor() )
						{
							//Удаляем теги вызвавшие ошибку
							foreach (var groupTagItemsPair in tagWrongAndGroupMap)
							{
								foreach (var wrongTag in groupTagItemsPair.Value)
								{
									// Failed tags are matched back by WideTrackTagId; when a group
									// holds several descriptors with the same id, one is removed
									// for each failed result.
									var tag = groupTagItemsPair.Key.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>().FirstOrDefault(descriptor => descriptor.WideTrackTagId == wrongTag.TagId);
									if (tag != null)
									{
										groupTagItemsPair.Key.TagDescriptors.Remove(tag);
										LongProcessUI.DoStep();
									}
								}
							}
						}

						//Очищаем справочник с дескрипторами, вызвавшими ошибку
						wrongTags.Clear();
					}
				}
			}
		}


		/// <summary>
		/// Выполняет проверку тегов группы.
		/// </summary>
		/// <param name = "group">Опрашиваемая группа.</param>
		/// <param name="wtConfig">Конфигурация WideTrack.</param>
		/// <param name="errorProvider">Провайдер ошибок.</param>
		/// <param name = "maxTagsSize">Максимальное число тегов, используемое при вызове метода.</param>
		///  <returns>Список тегов, к которым не удалось подключиться.</returns>
		public static IList<WtTagItemVerificationResult> VerifyTags( ITaggedObject group, IWtWebSvcRuntimeEndpointConfig wtConfig, IWebSvcWin32ErrorProvider errorProvider, int maxTagsSize )
		{
			// Batch size has to stay within 1..MAX_TAG_COUNT; with zero the loop below would never
			// advance.
			Constraints.CheckBounds( maxTagsSize, 1, MAX_TAG_COUNT, "maxTagsSize" );

			var tagsCount = group.TagDescriptors.Count;
			var wrongTags = new List<WtTagItemVerificationResult>();

			for ( int i = 0; i < tagsCount; i += maxTagsSize )
			{
				// Paging runs over the WideTrack descriptors only while tagsCount counts every
				// descriptor; Distinct may make a batch shorter than its slice.
				var testedTags = group.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>().Skip( i ).Take( Math.Min( maxTagsSize, tagsCount - i ) )
					.Select( tag => new WtTagItem( tag.WideTrackTagId, tag.FullPath ) ).Distinct().ToArray();
				var outputTags = wtConfig.BrowseContractConfig.VerifyTags(testedTags);

				for ( int j = 0, l = outputTags.Length; j < l; j++ )
				{
					var output = outputTags[ j ];
					var errorCode = output.ErrorCode;

					//В случае когда сервер не знает о полном идентификаторе в ответе он возвращает null
					if( string.IsNullOrEmpty( output.Item.FullId ) )
						output.Item.FullIdParts = testedTags[ j ].FullIdParts;

					//Если есть ошибка, добавляем его в список ошибок.
					if ( errorProvider.IsFailed( errorCode ))
						wrongTags.Add( output );
				}

				// One progress step per service call, which matches the ceiling count computed by
				// the caller.
				LongProcessUI.DoStep();
			}

			return wrongTags;
		}
	}
}
