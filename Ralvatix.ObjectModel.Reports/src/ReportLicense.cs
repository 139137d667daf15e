/*
 * Enforces the reports license by counting the distinct report presentations in the current
 * project and checking that count against a fixed limit. Count walks each normal project item's
 * tagged-object primary trees and records every non-library report presentation. For a library
 * presentation, FindUniqueLibPresentation follows the library chain to the non-library
 * presentation it comes from and records that one instead. Check reads LicenseInformation through
 * IsEnabled: when the license is enabled, a count above the limit throws; otherwise any counted
 * report presentation throws, and then the base check runs.
 */
using System.Collections.Generic;
using System.Globalization;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.Reports
{
	/// <summary>
	/// Object that sorts license behaviour of report presentations.
	/// </summary>
	internal class ReportLicense : LicenseBase
	{
		/// <summary>
		/// Serves both as the limit in Check and as a raw license value that LicenseInformation
		/// treats as enabled; MaximumInDemo also reports it.
		/// </summary>
		private const int AllowedMaximum = 1000;

		/// <summary>
		/// Section key for component loses.
		/// </summary>
		public const string KeySection = "Reports.Enabled";

		/// <summary>
		/// Name of component
		/// </summary>
		public override string ComponentName
		{
			get { return KeySection; }
		}

		/// <summary>
		/// Component description
		/// </summary>
		public override string Description
		{
			get { return Strings.LicenseDescription; }
		}

		/// <summary>
		/// True if this component is public
		/// </summary>
		public override bool IsPublic
		{
			get { return true; }
		}

		/// <summary>
		/// Maximum allowed in demo mode
		/// </summary>
		public override string MaximumInDemo
		{
			get { return AllowedMaximum.ToString(CultureInfo.CurrentUICulture); }
		}

		/// <summary>
		/// Gets the count of licenses used.
		/// </summary>
		/// <returns></returns>
		protected override int Count()
		{
			// Keyed by the presentation itself, so adding the same presentation twice keeps one
			// entry. For example, a direct presentation plus two library presentations that
			// resolve to it count as 1.
			var uniqueRep = new Dictionary<ReportPresentation, ReportPresentation>();
			var project = Project.Instance;
			if (project != null)
			{
				project.ProjectItems.ForEach(item =>
				{
					if (item.ProjectItemType == ProjectItemType.Normal)
					{
						foreach (ObjectTree tree in item.ListObjectTrees)
						{
							var tragtedObjectPrimaryTree = tree as TaggedObjectPrimaryTree;
							if (tragtedObjectPrimaryTree != null)
							{
								foreach (var obj in tragtedObjectPrimaryTree.NodeMap.Values)
								{
									var treeNode = (ObjectTreeNode)obj as ITaggedObjectTreeNode;
									if (treeNode != null)
									{
										var taggedObject = treeNode.StoredObject as TaggedObject;
										if (taggedObject != null)

											foreach (var presentation in taggedObject.Presentations)
											{
												var p = (Presentation)presentation;
												var reportPresentation = p as ReportPresentation;
												if (reportPresentation != null)
												{
													// A non-library presentation is counted as it is; a
													// library one is counted only through the source
													// presentation it resolves to.
													if (!reportPresentation.IsLibrary)
													{
														uniqueRep[reportPresentation] = reportPresentation;
													}
													else
													{
														var ownerTaggedObj = reportPresentation.Owner as TaggedObject;
														if (ownerTaggedObj != null)
														{
															if (ownerTaggedObj.IsLibrarySupported && ownerTaggedObj.LibraryPartLocator != null)
															{
																// The owner's library part locator is searched for
																// the owner's own Owner to reach the node that holds
																// the library source object.
																var node = (ObjectTreeNode)ownerTaggedObj.LibraryPartLocator.Find(ownerTaggedObj.Owner);
																if (node != null && ((ITaggedObjectTreeNode) node).StoredObject != null)
																{
																	FindUniqueLibPresentation(reportPresentation, uniqueRep, node);
																}
															}
														}
													}
												}
											}
									}
								}
							}
						}
					}
				});
			}

			return uniqueRep.Count;
		}

		private static void FindUniqueLibPresentation(ReportPresentation presentation, Dictionary<ReportPresentation, ReportPresentation> uniqueRep, ObjectTreeNode node)
		{
			// The source is looked up by the same presentation name; if no such name exists there,
			// nothing is counted.
			if (((ITaggedObjectTreeNode)node).StoredObject.Presentations[presentation.Name] == null)
			{
				return;
			}

			var libPresentation = ((ITaggedObjectTreeNode)node).StoredObject.Presentations[presentation.Name] as ReportPresentation;

			if (libPresentation == null)
			{
				return;
			}

			// A library source that is itself a library presentation is followed one more level,
			// recursively. A chain adds an entry only when it ends at a non-library presentation,
			// and any broken link adds nothing.
			if (libPresentation.IsLibrary)
			{
				var ownerTaggedObj = libPresentation.Owner as TaggedObject;
				if (ownerTaggedObj != null && ownerTaggedObj.IsLibrarySupported && ownerTaggedObj.LibraryPartLocator != null)
				{
					var pp = (ObjectTreeNode)ownerTaggedObj.LibraryPartLocator.Find(ownerTaggedObj.Owner);
					if (pp != null && ((ITaggedObjectTreeNode)pp).StoredObject != null)
					{
						FindUniqueLibPresentation(libPresentation, uniqueRep, pp);
					}
				}

				return;
			}
			uniqueRep[libPresentation] = libPresentation;
		}

		private bool IsEnabled
		{
			// Enabled only when LicenseInformation equals the lowercase yes string exactly, which
			// the getter below returns for raw values 1 and 1000.
			get { return string.Equals(Strings.YesSmall, LicenseInformation); }
		}


		/// <summary>
		/// Shows information on license
		/// </summary>
		/// <returns></returns>
		public override string GetLicensedParamsInfo()
		{
			Project project = Project.Instance;
			if (project != null)
			{
				foreach (IProjectItem projectItem in project.ProjectItems)
				{
					// Returns Used as soon as any project item reports usage, without checking the
					// remaining items.
					if (CheckIfIsUsed(projectItem))
					{
						return Strings.Used;
					}
				}
			}

			return Strings.NotUsed;
		}

		/// <summary>
		/// Checks the license.
		/// </summary>
		protected override void Check()
		{
			if (IsEnabled)
			{
				var count = Count();

				// A count of exactly 1000 passes, while 1001 throws with a message built from both
				// numbers.
				if ((count > AllowedMaximum))
				{
					throw new LicenseException(ConstructLicenseExceptionMessage(AllowedMaximum, count));
				}
				return;
			}

			// Not enabled: with no project there is nothing to check, so the method returns
			// without running the base check.
			var project = Project.Instance;
			if (project == null)
			{
				return;
			}

			project.ProjectItems.ForEach(
				projectItem =>
				{
					if (CheckIfIsUsed(projectItem))
					{
						throw new LicenseException(Strings.LicenseDisabled);
					}
				});

			//licensed subsystem check is neccessary
			base.Check();
		}

		private bool CheckIfIsUsed(IProjectItem projectItem)
		{
			return Count() > 0;
		}

		/// <summary>
		/// Gets the license.
		/// </summary>
		/// <value>The license.</value>
		public override string LicenseInformation
		{
			get
			{
				string value = base.LicenseInformation;
				int i;
				if (!int.TryParse(value, out i))
				{
					//enigne not loaded;
					return value;
				}

				switch (i)
				{
					// Other numeric values fall through and come back as their raw text, so
					// IsEnabled stays false for them.
					case 1:
					case AllowedMaximum:
						return Strings.YesSmall;

				}
				return value;
			}
		}
	}

}
