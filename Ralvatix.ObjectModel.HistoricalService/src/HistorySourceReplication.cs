using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Resources = Ralvatix.ObjectModel.HistoricalService.Resources;
using System.Diagnostics;


namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Инкапсулирует репликацию списка ретроспективных источников.
	/// </summary>
	internal class HistorySourceReplication
	{
		#region Fields

		/// <summary>
		/// Holds one builder per source being edited; the caller adds and removes entries through
		/// Builders, and Synchronize compares them by Id against m_initialHistorySourceIds.
		/// </summary>
		List<HistorySourceBuilder> m_builders = new List<HistorySourceBuilder>();
		/// <summary>
		/// Ids of the sources present when editing began, used to tell added builders from removed
		/// or changed ones.
		/// </summary>
		List<Guid> m_initialHistorySourceIds = new List<Guid>();

		#endregion


		#region Constructors
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="HistorySourceReplication"/>.
		/// </summary>
		/// <param name="historySourcesToEdit">
		/// Список ретроспективных источников данных <see cref="IHistorySource"/>,
		/// в которых запрашивается значение хотя бы одного атрибута.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="historySourcesToEdit"/> не задан.
		/// </exception>
		public HistorySourceReplication(ICollection<IHistorySource> historySourcesToEdit)
		{
			Constraints.CheckNotNull(historySourcesToEdit, "historySourcesToEdit");

			if(historySourcesToEdit.Count > 0)
			{
				m_builders = new List<HistorySourceBuilder>(historySourcesToEdit.Count);
				m_initialHistorySourceIds = new List<Guid>(historySourcesToEdit.Count);

				foreach(var historySrc in historySourcesToEdit)
				{
					// Each builder copies its source, so edits stay local until Synchronize writes
					// them to the manager.
					m_builders.Add(new HistorySourceBuilder(historySrc));
					m_initialHistorySourceIds.Add(historySrc.Id);
				}
			}
		}

		#endregion


		#region Properties

		/// <summary>
		/// Получает список построителей ретроспективных источников данных.
		/// </summary>
		public IList<HistorySourceBuilder> Builders
		{
			get { return m_builders; }
		}

		#endregion


		#region Public methods

		/// <summary>
		/// Регистрирует построенный список ретроспективных источников
		/// в <paramref name="manager"/>.
		/// </summary>
		/// <param name="manager">
		/// Менеджер ретроспективных источников данных.
		/// </param>
		/// <returns>
		/// Список ошибок, отловленных в процессе синхронизации.
		/// </returns>
		/// <seealso cref="HistorySources"/>
		public IList<Exception> Synchronize(IHistoricalManager manager)
		{
			// Removals go first, so a source deleted in the editor is gone from the manager before
			// changed and added ones are written. This step is outside the error list, so a
			// failure here ends the whole call.
			SynchronizeRemovedEx(manager);

			List<Exception> errors = new List<Exception>();

			List<HistorySourceBuilder> addedBuilders;
			List<HistorySourceBuilder> residuaryBuilders;
			// Splits the current builders into those whose Id was in the initial list (changed
			// candidates) and those that are new (added).
			GetHistoryBuilders(out addedBuilders, out residuaryBuilders);

			// Changed sources are written before added ones, and a failure on one source is
			// recorded in errors without stopping the rest.
			SynchronizeChangedEx(manager, residuaryBuilders, errors);
			SynchronizeAddedEx(manager, addedBuilders, errors);
			return errors;
		}


		#region ExperimentalMethods

		void SynchronizeRemovedEx(IHistoricalManager manager)
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();
			EventHandler handler = SynchronizeOperationHistorySources;
			if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeRemovedPens));


			// Any initial Id with no builder left was removed. For example, initial {A, B, C} and
			// builders {A, C, D} give removed {B}.
			List<Guid> builderIDs = new List<Guid>();
			foreach(HistorySourceBuilder builder in m_builders)
			{
				builderIDs.Add(builder.Id);
			}
			// Except also drops duplicate Ids, so each removed source is handled once.
			List<Guid> removedHistIds = new List<Guid>(m_initialHistorySourceIds.Except(builderIDs));

			foreach(Guid removedHistSourceId in removedHistIds)
			{
				// The source is read from the manager by Id and named before removal, so the
				// progress message can still show its name.
				IHistorySource removedHistSource = manager.HistorySources.GetHistorySourceById(removedHistSourceId);
				string removedHistSourceName = manager.GetSourceName(removedHistSource);

				if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeRemovedPens
																					+ ":" + removedHistSourceName));

				manager.HistorySources.Remove(removedHistSource);
			}

			sw.Stop();
			Trace.WriteLine("SynchronizeRemovedEx:" + sw.ElapsedMilliseconds);
		}


		void SynchronizeChangedEx(IHistoricalManager man)
		{
			Constraints.CheckNotNull(man, "man");
		}


		void SynchronizeChangedEx(IHistoricalManager manager, List<HistorySourceBuilder> residuaryBuilders,
			ICollection<Exception> errors)
		{
			EventHandler handler = SynchronizeOperationHistorySources;
			if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeChangedPens));

			// Builders that are not dirty are skipped, so sources loaded unchanged are never
			// rewritten.
			foreach(var builder in residuaryBuilders)
			{
				if(builder.IsDirty)
				{
					// Linear search by Id. The manager's list is replaced by index so the source
					// keeps its position.
					for(int i = 0; i < manager.HistorySources.Count; ++i)
					{
						if(manager.HistorySources[i].Id.Equals(builder.Id))
						{
							try
							{
								manager.HistorySources[i] = builder.CreateHistorySource();
								string changeHistSrcName = manager.GetSourceName(manager.HistorySources[i]);

								if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeChangedPens
																					+ ":" + changeHistSrcName));

								// Stops at the first Id match. The break after the catch ends the
								// search on failure too, so the same builder is not retried.
								break;
							}
							catch(Exception e)
							{
								errors.Add(e);
							}
							break;	//	Перебор до первого совпадения.
						}
					}
				}
			}
		}


		void SynchronizeAddedEx(IHistoricalManager manager, List<HistorySourceBuilder> addedBuilders, ICollection<Exception> errors)
		{
			EventHandler handler = SynchronizeOperationHistorySources;
			if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeAddedPens));

			// Every builder here has an Id that was not among the initial ones, so it is added
			// whatever its dirty flag.
			foreach(var builder in addedBuilders)
			{
				try
				{
					IHistorySource addingHistSrc = builder.CreateHistorySource();
					manager.HistorySources.Add(addingHistSrc);
					string addingHistSrcName = manager.GetSourceName(addingHistSrc);
					if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeAddedPens
																						+ ":" + addingHistSrcName));
				}
				catch(Exception e)
				{
					// Ничего страшного, если ретроспективный источник
					// добавить не удалось. Просто запоминаем ошибку
					// для диагностирования.
					errors.Add(e);
				}
			}
		}

		#endregion


		/// <summary>
		/// Earlier form of SynchronizeRemovedEx: it gets removed Ids from
		/// GetRemovedHistorySourceIds instead of Except.
		/// </summary>
		void SynchronizeRemoved(IHistoricalManager manager)
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();

			EventHandler handler = SynchronizeOperationHistorySources;
			if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeRemovedPens));


			foreach(Guid removedHistSourceId in GetRemovedHistorySourceIds())
			{
				IHistorySource removedHistSource = manager.HistorySources.GetHistorySourceById(removedHistSourceId);
				string removedHistSourceName = manager.GetSourceName(removedHistSource);
				
				if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeRemovedPens
																					+ ":" + removedHistSourceName));
				
				manager.HistorySources.Remove(removedHistSource);
			}
			sw.Stop();
			Trace.WriteLine("SynchronizeRemoved:" + sw.ElapsedMilliseconds);
		}


		/// <summary>
		/// Earlier form of SynchronizeChangedEx: it takes its candidates from
		/// GetResiduaryHistorySourceBuilders.
		/// </summary>
		void SynchronizeChanged(IHistoricalManager manager, ICollection<Exception> errors)
		{
			EventHandler handler = SynchronizeOperationHistorySources;
			if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeChangedPens));

			foreach(var builder in GetResiduaryHistorySourceBuilders())
			{
				if(builder.IsDirty)
				{
					for(int i = 0; i < manager.HistorySources.Count; ++i)
					{
						if(manager.HistorySources[i].Id.Equals(builder.Id))
						{
							try
							{
								manager.HistorySources[i] = builder.CreateHistorySource();
								string changeHistSrcName = manager.GetSourceName(manager.HistorySources[i]);

								if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeChangedPens
																					+ ":" + changeHistSrcName));
								break;
							}
							catch(Exception e)
							{
								errors.Add(e);
							}
							break;	//	Перебор до первого совпадения.
						}
					}
				}
			}
		}


		/// <summary>
		/// Earlier form of SynchronizeAddedEx: it takes its candidates from
		/// GetAddedHistorySourceBuilders.
		/// </summary>
		void SynchronizeAdded(IHistoricalManager manager, ICollection<Exception> errors)
		{
			EventHandler handler = SynchronizeOperationHistorySources;
			if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeAddedPens));

			foreach(var builder in GetAddedHistorySourceBuilders())
			{
				try
				{
					IHistorySource addingHistSrc = builder.CreateHistorySource();
					manager.HistorySources.Add(addingHistSrc);
					string addingHistSrcName = manager.GetSourceName(addingHistSrc);
					if(handler != null) handler(this, new SynchronizeOperationEventArgs(Resources.Strings.SynchronizeAddedPens
																						+ ":" + addingHistSrcName));
				}
				catch(Exception e)
				{
					// Ничего страшного, если ретроспективный источник
					// добавить не удалось. Просто запоминаем ошибку
					// для диагностирования.
					errors.Add(e);
				}
			}
		}

		#endregion


		#region Helpers

		/// <summary>
		/// Nested loops cost builders times initial Ids comparisons. Capacities are upper bounds,
		/// since each list can hold at most that many.
		/// </summary>
		void GetHistoryBuilders(out List<HistorySourceBuilder> addedBuilders, out List<HistorySourceBuilder> residuaryBuilders)
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();
			addedBuilders = new List<HistorySourceBuilder>(m_builders.Count);
			residuaryBuilders = new List<HistorySourceBuilder>(m_initialHistorySourceIds.Count);

			foreach(var builder in m_builders)
			{
				bool isResiduary = false;
				foreach(Guid id in m_initialHistorySourceIds)
				{
					if(builder.Id.Equals(id))
					{
						isResiduary = true;
						// Уже синхронизированным присысываем builders.
						residuaryBuilders.Add(builder);
						break;
					}
				}
				// Проверка выполняется,
				//	если цикл досчитал граничное значение просмотра HistorySources_m_initialHistorySourceIds
				// без перебора до первого совпадения.
				if(!isResiduary)
				{
					// Запоминаем построители, которые не совпали ни с одним значением HistorySources_m_initialHistorySourceIds. 
					addedBuilders.Add(builder);
				}
			}

			sw.Stop();
			Trace.WriteLine("GetHistoryBuilders:" + sw.ElapsedMilliseconds);
		}


		/// <summary>
		/// Keeps the order of m_initialHistorySourceIds; unlike Except, duplicate Ids are kept.
		/// </summary>
		IList<Guid> GetRemovedHistorySourceIds()
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();

			List<Guid> removedHist = new List<Guid>(m_initialHistorySourceIds.Count);

			foreach(var id in m_initialHistorySourceIds)
			{
				bool isRemoved = true;
				foreach(var builder in m_builders)
				{
					if(id.Equals(builder.Id))
					{
						isRemoved = false;
						break;
					}
				}
				// Проверка выполняется,
				//	если цикл досчитал граничное значение просмотра m_builders
				// без перебора до первого совпадения.
				if(isRemoved)
				{
					// Запоминаем значения m_initialHistorySourceIds,
					//	которые не совпали ни с одним построителем HistorySources_m_builders.
					removedHist.Add(id);
				}
			}

			sw.Stop();
			Trace.WriteLine("GetRemovedHistorySourceIds:" + sw.ElapsedMilliseconds);
			return removedHist;
		}


		/// <summary>
		/// В текущем экземпляре класса находит построители ретроспективных источников,
		/// надо добавить.
		/// </summary>
		/// <returns>
		/// Список построителей ретроспективных источников, которые необходимо добавить.
		/// </returns>
		IList<HistorySourceBuilder> GetAddedHistorySourceBuilders()
		{
			List<HistorySourceBuilder> addedHist = new List<HistorySourceBuilder>(m_builders.Count);

			foreach(var builder in m_builders)
			{
				bool isAdded = true;
				foreach(var id in m_initialHistorySourceIds)
				{
					if(builder.Id.Equals(id))
					{
						isAdded = false;
						break;
					}
				}
				// Проверка выполняется,
				//	если цикл досчитал граничное значение просмотра m_builders.HistorySource.Id
				// без перебора до первого совпадения.
				if(isAdded)
				{
					// Запоминаем построители, которые не совпали ни с одним идентификатором HistorySources_m_builders.HistorySources.Id. 
					addedHist.Add(builder);
				}
			}
			return addedHist;
		}


		/// <summary>
		/// В текущем экземпляре класса находит построители ретроспективных источников,
		/// надо изменить.
		/// </summary>
		/// <returns>
		/// Список построителей ретроспективных источников, которые необходимо изменить.
		/// </returns>
		IList<HistorySourceBuilder> GetResiduaryHistorySourceBuilders()
		{
			// Result order follows the initial Ids, not the builders; a builder whose Id is
			// missing from the initial list is left out.
			List<HistorySourceBuilder> innateBuilders = new List<HistorySourceBuilder>(m_initialHistorySourceIds.Count);

			foreach(var id in m_initialHistorySourceIds)
			{
				foreach(var builder in m_builders)
				{
					if(id.Equals(builder.Id))
					{
						// Запоминаем построители, которые совпали с одним из идентификаторов HistorySources_m_initialHistorySourceIds. 
						innateBuilders.Add(builder);
						break;
					}
				}
			}

			return innateBuilders;
		}

		#endregion


		#region Events

		/// <summary>
		/// Raised with a section message before each pass and with "section:name" for each source
		/// handled.
		/// </summary>
		public event EventHandler SynchronizeOperationHistorySources;

		#endregion
	}
}
