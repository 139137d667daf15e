/*
 * Static helpers that find mnemoscheme presentations on holder tree nodes and map scenes from a
 * source node onto the child nodes of a transform host. Nodes that arrive as object are first
 * turned into TaggedObjectHolderTreeNode through Locator.AdjustContext, and a null result makes a
 * method return empty or false. Scenes are matched by full names: a presentation's name relative
 * to its source node is found by stripping the node's full name and one separator character. That
 * path is then resolved under each target node, and its last segment is looked up among that
 * node's presentations. MakeTransformHostChildRelations builds new relations from these matches in
 * group or default mode, and the remaining helpers count scenes, open a scheme for editing, wrap
 * presentations into Scene2 primitives and measure their maximum size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Primitives;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.SCADA.Core
{
    /// <summary>
    /// Вспомогательный класс для трансформирования мнемосхем узла холдера тегов
    /// </summary>
    public class TransformMnemoschemeHelper
    {
        /// <summary>
        /// Returns true as soon as the node itself holds a MnemoSchemePresentation whose
        /// Mnemoscheme is non-null; otherwise it searches child subtrees depth-first, and Any stops
        /// at the first subtree that has one. Library presentations count here, unlike in the host
        /// checks.
        /// </summary>
        private static bool ContainsTransformMnemoschemesRecursive(
            object node)
        {
            TaggedObjectHolderTreeNode flagrootnode = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), node);
            if (flagrootnode == null)
            {
                return false;
            }
            //Если никаких мнемосхем нет на корневом узле - 
            //опрашиваем дочерние узлы
            if (flagrootnode.StoredObject == null || flagrootnode.StoredObject.Presentations.Count == 0 ||
                flagrootnode.StoredObject.Presentations.Where(p => p is MnemoSchemePresentation).Cast<MnemoSchemePresentation>()
                .Where(mp => mp.Mnemoscheme != null).Count() == 0)
            {
                // Each child is passed as object and goes through AdjustContext again, so a child
                // that cannot be adjusted counts as having none.
                return flagrootnode.Nodes.Any(ContainsTransformMnemoschemesRecursive);
            }

            //Выходим, если есть трансформируемые мнемосхемы на корневом объекте
            return true;
        }

        /// <summary>
        /// Pre-order walk: the node's own schemes are appended before any child is visited, so the
        /// list holds the parent's schemes first, then each child subtree in Nodes order. The one
        /// list instance is shared by the whole recursion.
        /// </summary>
        private static void GetTransformMnemoschemesRecursive(
            object node, 
            ref List<MnemoSchemePresentation> mpList)
        {
            TaggedObjectHolderTreeNode flagrootnode = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), node);
            if (flagrootnode == null)
            {
                return;
            }

            //Если есть мнемосхемы - заполняем список. Сначала опрашиваем корневой уровень(!)
            if (flagrootnode.StoredObject != null && flagrootnode.StoredObject.Presentations.Count != 0)
            {
                // This count includes presentations with a null Mnemoscheme; the filter in
                // AddRange then drops those, so the step can add nothing.
                if (flagrootnode.StoredObject.Presentations.Where(i => i is MnemoSchemePresentation).Count() != 0)
                {
                    mpList.AddRange(flagrootnode.StoredObject.Presentations.Where(p => p is MnemoSchemePresentation).Cast<MnemoSchemePresentation>().
                    Where(mp => mp.Mnemoscheme != null));
                }
            }
            foreach (object childnode in flagrootnode.Nodes)
            {
                GetTransformMnemoschemesRecursive(childnode, ref mpList);
            }
        }

        /// <summary>
        /// Default mode: for every scene in every source band, the scene's name relative to the
        /// source node is resolved under each host child, and the matches form one new band.
        /// Example: a source band with scenes A and B over three children that each hold both gives
        /// two bands of three. Scenes outside the source node, or found on no child, add no band.
        /// The host scheme and options are copied from the source.
        /// </summary>
        private static MnemoschemeScenesRelation MakeRelationDefault(
            TaggedObjectHolderTreeNode transformSourceNode,
            MnemoschemeScenesRelation transformSourceRelation, 
            IList<TaggedObjectHolderTreeNode> transformHostChildNodes)
        {
            MnemoschemeScenesRelation RESULT = new MnemoschemeScenesRelation(transformSourceRelation.HostMnemoscheme, transformSourceRelation.Options);
            foreach (MnemoschemePresentationCollection sceneset in transformSourceRelation)
            {
                foreach (MnemoSchemePresentation scene in sceneset)
                {
                    string relative_name_of_source = GetRelativeNameOfTransformMnemoschemeByNode(transformSourceNode, scene);
                    if (!string.IsNullOrEmpty(relative_name_of_source))
                    {
                        var mncolfound = GetTransformMnemoschemesByName(relative_name_of_source, transformHostChildNodes);
                        if (mncolfound != null && mncolfound.Count > 0)
                        {
                            RESULT.AddBand(new MnemoschemePresentationCollection(mncolfound));
                        }
                    }
                }
            }
            return RESULT;
        }

        /// <summary>
        /// Group mode turns the default layout around: there is one band per host child. Each band
        /// holds that child's matches for all scenes of all source bands, in source order. Example:
        /// two bands of two scenes over three children give up to three bands of four. Children
        /// with no match are skipped.
        /// </summary>
        private static MnemoschemeScenesRelation MakeRelationByGroup(
            TaggedObjectHolderTreeNode transformSourceNode,
            MnemoschemeScenesRelation transformSourceRelation,
            IList<TaggedObjectHolderTreeNode> transformHostChildNodes)
        {
            MnemoschemeScenesRelation RESULT = new MnemoschemeScenesRelation(transformSourceRelation.HostMnemoscheme, transformSourceRelation.Options);
            //группа для создания = по дочерним узлам(!)
            foreach (TaggedObjectHolderTreeNode destnode in transformHostChildNodes)
            {
                //сбор всех пресентаций в одну группу: перебор всех полос и всех пресентаций в полосе
                var tmplist = new List<MnemoSchemePresentation>(transformSourceRelation.CountBands);
                foreach (MnemoschemePresentationCollection sceneset in transformSourceRelation)
                {
                    tmplist.AddRange(GetTransformMnemoschemesByGroup(destnode, transformSourceNode, sceneset));
                }
                if (tmplist.Count > 0)
                {
                    RESULT.AddBand(new MnemoschemePresentationCollection(tmplist));
                }
            }
            return RESULT;
        }

        /// <summary>
        /// Получить хост-мнемосхемы для выбранного узла тега
        /// </summary>
        /// <param name="node">Узел холдера тегов</param>
        /// <returns>Список хост-мнемосхем</returns>
        public static IList<MnemoSchemePresentation> GetHostMnemoschemes(object node)
        {
            // Looks only at the node itself, with no recursion. It excludes library presentations
            // and those whose Mnemoscheme is null, and returns an empty list rather than null.
            List<MnemoSchemePresentation> RESULT = new List<MnemoSchemePresentation>();
            TaggedObjectHolderTreeNode flagrootnode = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), node);
            if (flagrootnode == null || flagrootnode.StoredObject == null || flagrootnode.StoredObject.Presentations.Count == 0)
            {
                return RESULT;
            }
            RESULT.AddRange(flagrootnode.StoredObject.Presentations.Where(p => p is MnemoSchemePresentation).Cast<MnemoSchemePresentation>().
                Where(mp => !mp.IsLibrary && mp.Mnemoscheme != null));
            return RESULT;
        }

        /// <summary>
        /// Получить все трансформируемые мнемосхемы для выбранного узла тега
        /// </summary>
        /// <param name="node">Узел холдера тегов</param>
        /// <returns>Список мнемосхем, включая мнемосхемы с нижних уровней(!)</returns>
        public static IList<MnemoSchemePresentation> GetTransformMnemoschemes(object node)
        {
            // Unlike GetHostMnemoschemes, this includes library presentations and every descendant
            // node, in pre-order.
            List<MnemoSchemePresentation> RESULT = new List<MnemoSchemePresentation>();
            GetTransformMnemoschemesRecursive(node, ref RESULT);
            return RESULT;
        }

        /// <summary>
        /// Проверка наличия хост-мнемосхем на данном узле
        /// </summary>
        /// <param name="node">Узел холдера тегов</param>
        /// <returns>Наличие хост мнемосхем</returns>
        public static bool ContainsHostMnemoschemes(object node)
        {
            // Applies the same filter as GetHostMnemoschemes, but stops at the first match.
            TaggedObjectHolderTreeNode flagrootnode = (TaggedObjectHolderTreeNode)Locator.AdjustContext(typeof(TaggedObjectHolderTreeNode), node);
            if (flagrootnode == null || flagrootnode.StoredObject == null || flagrootnode.StoredObject.Presentations.Count == 0)
            {
                return false;
            }
            return flagrootnode.StoredObject.Presentations.Where(
                p => p is MnemoSchemePresentation).Cast<MnemoSchemePresentation>().Any(mp => !mp.IsLibrary && mp.Mnemoscheme != null);
        }

        /// <summary>
        /// Проверка наличия трансформируемых мнемосхем для дочерних узлов
        /// </summary>
        /// <param name="node">Узел холдера тегов</param>
        /// <returns>Наличие трансформируемых мнемосхем на дочерних узлах</returns>
        public static bool ContainsTransformMnemoschemes(object node)
        {
            // Also true when the node itself, not only a child, holds a scheme with a non-null
            // Mnemoscheme.
            return ContainsTransformMnemoschemesRecursive(node);
        }

        /// <summary>
        /// Найти трансформируемые мнемосхемы в списке узлов холдера по имени мнемосхемы
        /// </summary>
        /// <param name="relativeMnemoName">Имя трансформируемой мнемосхемы без учёта корневого узла, на котором она находится</param>
        /// <param name="transformNodes">Список узлов для поиска</param>
        /// <returns>Список трансформируемых мнемосхем</returns>
        public static IList<MnemoSchemePresentation> GetTransformMnemoschemesByName(string relativeMnemoName, IList<TaggedObjectHolderTreeNode> transformNodes)
        {
            // Yields at most one presentation per node in transformNodes, in input order. Nodes
            // where the path or the name is missing are skipped.
            List<MnemoSchemePresentation> RESULT = new List<MnemoSchemePresentation>();
            if (string.IsNullOrEmpty(relativeMnemoName) ||
                transformNodes == null || transformNodes.Count == 0)
            {
                return RESULT;
            }
            //отделяем имя мнемосхемы после последней точки от пути узла
            string[] flagspltsplt = relativeMnemoName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string lname = flagspltsplt[flagspltsplt.Length - 1];
            string fullpathnode = string.Join('.'.ToString(), flagspltsplt, 0, flagspltsplt.Length - 1);
            if (!StringUtilities.IsEmpty(fullpathnode))
            {
                // The leading dot lets the path be appended to a node's FullName. A one-segment
                // name leaves it empty, so the lookup targets the node itself.
                fullpathnode = '.' + fullpathnode;
            }
            foreach (TaggedObjectHolderTreeNode transformNode in transformNodes)
            {
                string fullpathrelative = transformNode.FullName + fullpathnode;
                // With FullName "Plant.Line1", the lookup path becomes "Plant.Line1.Pump.Valve"
                // and is resolved in that node's own tree.
                TaggedObjectHolderTreeNode foundnoderelative = transformNode.Tree.GetNodeByFullPath(fullpathrelative) as TaggedObjectHolderTreeNode;
                if (foundnoderelative != null && foundnoderelative.StoredObject != null)
                {
                    // The as-cast gives null when the named presentation is not a mnemoscheme, and
                    // that node then adds nothing. Mnemoscheme is not checked for null here.
                    MnemoSchemePresentation foundmp = foundnoderelative.StoredObject.Presentations[lname] as MnemoSchemePresentation;
                    if (foundmp != null)
                    {
                        RESULT.Add(foundmp);
                    }
                }
            }
            return RESULT;
        }

        /// <summary>
        /// Найти трансформируемые мнемосхемы по группе из другой трансформируемой мнемосхемы
        /// </summary>
        /// <param name="destnode">Узел для анализа</param>
        /// <param name="sourcenode">Узел-источник пресентаций</param>
        /// <param name="sourcenodePres">Множество пресентаций мнемосхем</param>
        /// <returns>Итоговая коллекция для трансформирования</returns>
        public static IList<MnemoSchemePresentation> GetTransformMnemoschemesByGroup(TaggedObjectHolderTreeNode destnode,
            TaggedObjectHolderTreeNode sourcenode,
            IList<MnemoSchemePresentation> sourcenodePres)
        {
            // Wrapping destnode in a one-item list reuses GetTransformMnemoschemesByName, so each
            // source presentation adds at most one match from destnode. The result follows the
            // order of sourcenodePres.
            List<MnemoSchemePresentation> RESULT = new List<MnemoSchemePresentation>();
            if (destnode == null || sourcenode == null || sourcenodePres == null || sourcenodePres.Count == 0)
            {
                return RESULT;
            }
            List<TaggedObjectHolderTreeNode> groupnode = new List<TaggedObjectHolderTreeNode>() { destnode };
            foreach (MnemoSchemePresentation i in sourcenodePres)
            {
                string relative_name_of_source = GetRelativeNameOfTransformMnemoschemeByNode(sourcenode, i);
                if (!string.IsNullOrEmpty(relative_name_of_source))
                {
                    IList<MnemoSchemePresentation> foundmncol = GetTransformMnemoschemesByName(relative_name_of_source, groupnode);
                    if (foundmncol != null && foundmncol.Count > 0)
                    {
                        RESULT.AddRange(foundmncol);
                    }
                }
            }
            return RESULT;
        }

        /// <summary>
        /// Найти трансформируемые мнемосхемы в узле по именам
        /// </summary>
        /// <param name="transformNode">Узел для поиска</param>
        /// <param name="transformNodeMnemos">Множество трансформируемых мнемосхем в этом же узле</param>
        /// <returns>Пары: Имя мнемосхемы - Сама мнемосхема</returns>
        public static IDictionary<string, MnemoSchemePresentation> GetNamesTransformMnemoschemesByNode(TaggedObjectHolderTreeNode transformNode,
            IList<MnemoSchemePresentation> transformNodeMnemos)
        {
            // Keys are names relative to the node. Example: node "Plant.Line1" and presentation
            // "Plant.Line1.Pump.Main" give the key "Pump.Main". Presentations with a null
            // Mnemoscheme or outside the node are left out. Two presentations with the same
            // relative name make Dictionary.Add throw ArgumentException.
            Dictionary<string, MnemoSchemePresentation> RESULT = new Dictionary<string, MnemoSchemePresentation>();
            if (transformNode == null || transformNodeMnemos == null || transformNodeMnemos.Count == 0)
            {
                return RESULT;
            }
            string nodestr = transformNode.FullName;
            foreach (MnemoSchemePresentation i in transformNodeMnemos.Where(mp=>mp.Mnemoscheme!=null))
            {
                string lfullname = i.FullName;
                if (lfullname.StartsWith(nodestr, StringComparison.InvariantCulture))
                {
                    // Removes the node name plus one more character, the separator, so the key
                    // starts at the first segment below the node.
                    string lnormalizename = lfullname.Remove(0, nodestr.Length + '.'.ToString().Length);
                    RESULT.Add(lnormalizename, i);
                }
            }
            return RESULT;
        }

        /// <summary>
        /// Получить имя трансформируемой мнемосхемы по относительному узлу
        /// </summary>
        /// <param name="transformNode">Узел-родитель для мнемосхемы</param>
        /// <param name="transformNodeMnemo">Мнемосхема на узле</param>
        /// <returns>Имя мнемосхемы, адаптированное для данного узла</returns>
        public static string GetRelativeNameOfTransformMnemoschemeByNode(TaggedObjectHolderTreeNode transformNode,
            MnemoSchemePresentation transformNodeMnemo)
        {
            // An empty string stands for "no usable name": null arguments, a null Mnemoscheme, or
            // a presentation outside the node. Every caller in this class skips such scenes.
            if (transformNode == null || transformNodeMnemo == null || transformNodeMnemo.Mnemoscheme == null)
            {
                return string.Empty;
            }
            string tmpstrnode = transformNode.FullName;
            string tmpstrmnemo = transformNodeMnemo.FullName;
            if (!tmpstrmnemo.StartsWith(tmpstrnode, StringComparison.InvariantCulture))
            {
                return string.Empty;
            }
            // Example: node "Plant.Line1" and scheme "Plant.Line1.Pump.Main" give "Pump.Main".
            // GetTransformMnemoschemesByName can resolve that under another node.
            string normalname = tmpstrmnemo.Remove(0, tmpstrnode.Length + '.'.ToString().Length);
            return normalname;
        }

        /// <summary>
        /// Создание связей трансформируемых мнемосхем у дочерних узлов хоста трансформирования
        /// </summary>
        /// <param name="transformSourceNode">Узел трансформируемых пресентаций-источника</param>
        /// <param name="transformSourceRelations">Множество полос сцен, полученных из источника</param>
        /// <param name="transformHostChildNodes">Множество дочерних хоста трансформирования</param>
        public static IList<MnemoschemeScenesRelation> MakeTransformHostChildRelations(
            TaggedObjectHolderTreeNode transformSourceNode,
            IList<MnemoschemeScenesRelation> transformSourceRelations,
            IList<TaggedObjectHolderTreeNode> transformHostChildNodes)
        {
            // Null arguments are rejected up front, while empty lists just produce an empty
            // result.
            Constraints.CheckNotNull(transformSourceNode, "transformSourceNode");
            Constraints.CheckNotNull(transformSourceRelations, "transformSourceRelations");
            Constraints.CheckNotNull(transformHostChildNodes, "transformHostChildNodes");

            List<MnemoschemeScenesRelation> RESULT = new List<MnemoschemeScenesRelation>();
            if (transformSourceRelations.Count == 0 || transformHostChildNodes.Count == 0)
            {
                return RESULT;
            }
            // Empty source relations are skipped, and built relations without bands are dropped.
            // The output can therefore be shorter than transformSourceRelations, and its indices
            // need not line up with it.
            foreach (MnemoschemeScenesRelation sourcerelation in transformSourceRelations)
            {
                //trnsfrmrelation - собираем множество пересечения групп графических примитивов 
                if (sourcerelation.CountBands == 0)
                {
                    continue;
                }
                // GroupBy picks the layout: one band per host child when set, otherwise one band
                // per source scene.
                MnemoschemeScenesRelation trnsfrmrelation = sourcerelation.Options.GroupBy ?
                    MakeRelationByGroup(transformSourceNode, sourcerelation, transformHostChildNodes) :
                    MakeRelationDefault(transformSourceNode, sourcerelation, transformHostChildNodes);
                if (trnsfrmrelation.CountBands > 0)
                {
                    RESULT.Add(trnsfrmrelation);
                }
            }
            return RESULT;
        }

        /// <summary>
        /// Получить количество сцен во всех связях
        /// </summary>
        /// <param name="relations">Связи, где нужно посчитать</param>
        public static int GetCountScenesInRelations(IList<MnemoschemeScenesRelation> relations)
        {
            // Adds up the sizes of all bands in all relations. Example: relations with bands of 3
            // and 3 and a band of 4 give 10.
            Constraints.CheckNotNull(relations, "relations");
            return relations.Where(sourcerelation => sourcerelation.CountBands != 0).Sum(
                       sourcerelation => sourcerelation.Sum(mnprescol => mnprescol.Count));
        }

        /// <summary>
        /// Открыть мнемосхему для редактирования
        /// </summary>
        /// <param name="presentation">Мнемосхема для открытия</param>
        /// <returns>Загружена ли мнемосхема</returns>
        public static bool OpenMnemoscheme(MnemoSchemePresentation presentation)
        {
            // The controller is disposed once the edit verb has run. A missing controller is
            // tolerated.
            using (ViewController viewController = ViewController.GetViewController(presentation))
            {
                if (viewController != null)
                {
                    viewController.DoVerb(PresentationViewController.EditVerbId);
                }
            }
            // Success depends only on whether the scheme is loaded afterwards, so it is also true
            // when it was already loaded and no controller was found.
            return presentation.PeekMnemoscheme() != null;
        }

        /// <summary>
        /// Создать список "связанных примитивов", которые далее можно трансформировать
        /// </summary>
        /// <param name="presentations">Список мнемосхем</param>
        /// <param name="context">Контекст "родительского" навигирования для сцен</param>
        /// <returns>Сформированный список</returns>
        public static IList<Primitive> CreateScenePrimitives(IEnumerable<IPresentation> presentations, object context)
        {
            // Each presentation becomes a Scene2 sized to its own Mnemoscheme, keeping the input
            // order. Every item must implement IMnemoSchemePresentation and
            // IProjectItemBoundObject, or the casts throw InvalidCastException, and a null
            // Mnemoscheme throws on Size.
            List<Primitive> RESULT = new List<Primitive>();
            foreach (IPresentation presentation in presentations)
            {
                Scene2 embeddedelement = new Scene2(((IMnemoSchemePresentation)presentation).Mnemoscheme.Size)
                {
                    // The locator ties the scene to its presentation relative to the navigation
                    // context, using the path type that PresentationLocator prefers for that pair.
                    EmbeddedMnemoschemeLocator = PresentationLocator.Create(presentation, context, PresentationLocator.GetPreferredPathType(
                    (IProjectItemBoundObject)presentation, context))
                };
                RESULT.Add(embeddedelement);
            }
            return RESULT;
        }

        /// <summary>
        /// Создать список "связанных примитивов", которые далее можно трансформировать
        /// </summary>
        /// <param name="iniSize">Инициализация размера примитивов</param>
        /// <param name="presentations">Список мнемосхем</param>
        /// <param name="context">Контекст "родительского" навигирования для сцен</param>
        /// <returns>Сформированный список</returns>
        public static IList<Primitive> CreateScenePrimitives(SizeF iniSize, IEnumerable<IPresentation> presentations, object context)
        {
            // Every primitive gets the same iniSize, and Mnemoscheme is never read, so this
            // overload does not depend on the scheme being loaded.
            List<Primitive> RESULT = new List<Primitive>();
            foreach (IPresentation presentation in presentations)
            {
                Scene2 embeddedelement = new Scene2(iniSize)
                {
                    EmbeddedMnemoschemeLocator = PresentationLocator.Create(presentation, context, PresentationLocator.GetPreferredPathType(
                    (IProjectItemBoundObject)presentation, context))
                };
                RESULT.Add(embeddedelement);
            }
            return RESULT;
        }

        /// <summary>
        /// Получить максимальную широту и высоту трансформируемых мнемосхем
        /// </summary>
        /// <param name="relation">Множество отношений между сценами</param>
        public static SizeF GetMaxWidthHeigt(MnemoschemeScenesRelation relation)
        {
            List<Mnemoscheme> mnemoschemesList;
            // Without grouping, each non-empty band contributes only its first scene. With
            // grouping, every scene of the first band is used, and ElementAt(0) throws if the
            // relation has no bands.
            if (!relation.Options.GroupBy)
            {
                mnemoschemesList = new List<Mnemoscheme>(relation.Where(mnprescol => mnprescol.Count != 0).Select(mnprescol => mnprescol[0].Mnemoscheme));
            }
            else
            {
                mnemoschemesList = new List<Mnemoscheme>(relation.ElementAt(0).Select(i => i.Mnemoscheme));
            }
            // Width and height are maximised separately: sizes 200×150 and 300×120 give 300×150.
            // With no schemes the result is 1×1 rather than zero.
            return mnemoschemesList.Count <= 0 ? new SizeF(1, 1) : new SizeF(mnemoschemesList.Max(p => p.Width), mnemoschemesList.Max(p => p.Height));
        }
    }
}
