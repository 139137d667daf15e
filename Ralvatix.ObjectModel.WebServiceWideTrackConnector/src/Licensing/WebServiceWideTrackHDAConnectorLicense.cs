using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Licensing {
    /// <summary>
    /// Лицензия для текущего WebService-конннектора, как модуля.
    /// </summary>
    sealed class WebServiceWideTrackHDAConnectorLicense : TagsSourcesLicense, ITagSourceLicense {
        /// <summary>
        /// Ключ лицензии.
        /// </summary>
        private const string KEY = "WebService.Client";

        /// <summary>
        /// Доступ к наименованию компонента.
        /// </summary>
        public override string ComponentName
        {
            get { return KEY; }
        }

        /// <summary>
        /// Доступ к описанию компонента.
        /// </summary>
        public override string Description
        {
            get { return Strings.HDALicenseDescription; }
        }

        /// <summary>
        /// Доступность лицензии для клиентов.
        /// </summary>
        public override bool IsPublic
        {
            get { return true; }
        }

        /// <summary>
        /// Доступ к значению максимального количества (для демо-версии).
        /// </summary>
        public override string MaximumInDemo
        {
            // In demo mode the limit is one, formatted with the current culture.
            get { return 1.ToString(CultureInfo.CurrentCulture); }
        }

        /// <summary>
        /// Доступ к информации о лицензии.
        /// Возвращает строку YesSmall, если значение лицензии равно 1.
        /// </summary>
        public override string LicenseInformation
        {
            get
            {
                string value = base.LicenseInformation;

                int intValue;

                // Only an exact value of 1 is shown as Strings.YesSmall. IsEnabled compares
                // against that same text, so both must use the same string. Any other value, such
                // as "5" or "", is returned unchanged.
                if (int.TryParse (value, out intValue) && intValue == 1)
                {
                    return Strings.YesSmall;
                }

                return value;
            }
        }

        /// <summary>
        /// Метод проверки лицензии.
        /// </summary>
        protected override void Check()
        {
            // When the licence reads as Strings.YesSmall, nothing is checked and base.Check is
            // skipped as well.
            if (IsEnabled == false)
            {
                // With no open project, the check passes silently.
                if (ProjectManaging.Project.Instance != null)
                {
                    // ForEach stops at the first project item that holds a connector object,
                    // because the exception ends the loop. Later items are not visited.
                    ProjectManaging.Project.Instance.ProjectItems.ForEach(projectItem =>
                                                                              {
                                                                                  if (CheckIfIsUsed(projectItem))
                                                                                  {
                                                                                      throw new Tools.Security.LicenseException(Strings.WebServiceWideTrackConnectorNotLicensed);
                                                                                  }
                                                                              });

                    // This is reached only when no project item uses the connector.
                    base.Check();
                }
            }
        }

        /// <summary>
        /// Метод конструирования сообщения исключения.
        /// </summary>
        /// <param name="keyValue">Значение.</param>
        /// <param name="count">Количество.</param>
        /// <returns>Сообщение.</returns>
        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            // The key value and count are ignored, so the message is always the same.
            return Strings.LicenseDisabled;
        }

        /// <summary>
        /// Получить информацию по использованным лицензированным параметрам.
        /// </summary>
        /// <returns>Информация по использованным лицензированным параметрам.</returns>
        public override string GetLicensedParamsInfo()
        {
            if (ProjectManaging.Project.Instance != null)
            {
                foreach (ProjectManaging.IProjectItem tree in ProjectManaging.Project.Instance.ProjectItems)
                {
                    if (CheckIfIsUsed(tree))
                    {
                        // This returns at the first project item that uses the connector. Later
                        // items are not inspected.
                        return Strings.Used;
                    }
                }
            }

            return Strings.NotUsed;
        }

        /// <summary>
        /// Доступ к признаку, указывающему включен ли текущий WebService-коннектор.
        /// </summary>
        private static bool IsEnabled
        {
            get
            {
                // IsEnabled is static, so it creates a new instance just to read
                // LicenseInformation through the base class.
                var info = new WebServiceWideTrackHDAConnectorLicense().LicenseInformation;

                return string.Equals(Strings.YesSmall, info);
            }
        }

        /// <summary>
        /// Метод проверки использования текущего WebService-коннектора в элементе проекта.
        /// </summary>
        /// <param name="projectItem">Проэкт.</param>
        /// <returns>Результат проверки - true если да - false если нет.</returns>
        private static bool CheckIfIsUsed(IProjectItem projectItem)
        {
            IEnumerable<ObjectTree> items = projectItem.ListObjectTrees;

            // One matching node in any tree is enough. Nodes whose stored object is not a
            // WebServiceWideTrackDAConnectorObject are ignored.
            return items.Any(tree => tree.NodeMap.Values.OfType<ITaggedObjectTreeNode>().Select(node => node.StoredObject).OfType<WebServiceWideTrackDAConnectorObject>().Any());
        }

        /// <summary>
        /// Метод получения количества собственных тегов.
        /// </summary>
        /// <returns>Значение.</returns>
        public int GetOwnTagsCount()
        {
            if (ProjectManaging.Project.Instance != null)
            {
                // Only temporary-project items, their primary trees and
                // WebServiceWideTrackHDATagDescriptor entries are counted. For example, two HDA
                // connectors with 3 and 4 such descriptors give 7. Other descriptor types on those
                // connectors add nothing.
                return
                     ProjectManaging.Project.Instance.ProjectItems.
                     Where(item => item.ProjectItemType == ProjectItemType.Normal).
                     Sum(
                         item => item.ListObjectTrees.OfType<TaggedObjectPrimaryTree>().
                                      Sum(tree => tree.NodeMap.Values.OfType<ITaggedObjectTreeNode>().
                                              Where(node => node.StoredObject is WebServiceWideTrackHDAConnectorObject).
                                              Select(node => node.StoredObject as WebServiceWideTrackHDAConnectorObject).
                                              Sum(webServiceConnector => webServiceConnector.TagDescriptors.OfType<WebServiceWideTrackHDATagDescriptor>().Count())));
            }
            else
            {
                // With no open project the count is 0.
                return 0;
            }
        }

        /// <summary>
        /// Признак модуля лицензирования.
        /// </summary>
        public bool IsAdditionalModule
        {
            get { return true; }
        }

        /// <summary>
        /// Признак того, что данный модуль лицензирован.
        /// </summary>
        public bool IsLicenced
        {
            get
            {
                int keyValue;
                // Trial mode is treated as the value "1". Otherwise the registration value for
                // "WebService.Client" is read. A missing, non-numeric or zero value makes the
                // module count as unlicensed.
                return int.TryParse((ApplicationHost.Instance.RegistrationInformation.IsTrial ? 1.ToString(CultureInfo.CurrentCulture) : ApplicationHost.Instance.RegistrationInformation.Value(ComponentName)), out keyValue) && keyValue != 0;
            }
        }
    }
}
