/*
 * Visitors that walk an object tree during verification, using each tree node as the root of a
 * trouble group identified by the node's Id. CheckChildren first recurses into a node's child
 * nodes, then the derived visitors also queue the object stored in the node. For a script
 * descriptor type that is the type itself; for a tagged object it is the object, its tag
 * descriptors, presentations and script descriptors. Each stored object reports a progress step
 * before it is visited.
 */
using System;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptManaging;

namespace Ralvatix.ObjectModel.VerificationServices
{   //класс посетителя проверяющего дерево объектов
    public class ObjectTreeNodeVisitor : Visitor, ITroubleGroupRoot
    {
        //GetGroupId
        public Guid GetGroupId(object target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", Strings.ArgumentNull);
            }
            // The group id is the Id of the node that ConvertToNode yields, so a tree and its root
            // node give the same id.
            return ConvertToNode(target).Id;
        }
        //CreateGroup
        public virtual TroubleGroup CreateGroup(object target)
        {
            return new ObjectTreeNodeTroubleGroup(ConvertToNode(target));
        }

        //CheckChildren
        protected override void CheckChildren(object target, TroubleGroup group)
        {
            VisitChildren(ConvertToNode(target).Nodes, group);
        }
        //преобразует в узел дерева объектов
        protected virtual ObjectTreeNode ConvertToNode(object target)
        {
            // A direct cast: a target that is not an ObjectTreeNode throws InvalidCastException.
            // Subclasses override this one method to map other targets onto a node.
            return (ObjectTreeNode)target;
        }
    }

    public class ObjectTreeVisitor : ObjectTreeNodeVisitor
    {
        protected override ObjectTreeNode ConvertToNode(object target)
        {
            // Mapping a whole tree to its root lets GetGroupId, CreateGroup and CheckChildren all
            // work on the root node.
            return ((ObjectTree)target).RootNode;
        }
    }

    //---группы дочерних проверок
    public class ScriptDescriptorTypeTreeNodeVisitor : ObjectTreeNodeVisitor
    {
        protected override void CheckChildren(object target, TroubleGroup group)
        {
            // Child nodes are visited before the stored object, all into the same group.
            base.CheckChildren(target, group);
            //---дочерние проверки
            ScriptDescriptorTypeTreeNode n = ((ScriptDescriptorTypeTreeNode)target);
            ScriptDescriptorType st = n.StoredObject;
            if (st != null)
            {
                LongProcessUI.DoStep(n.ProjectItem.Name + '.' + n.FullName);
                VisitChildren(new object[]{st},group);
            }
        }
    }

    //---посетитель дескрипторов или типов дескрипторов
    internal class ScriptDescriptorOrTypeVisitor : Visitor
    {
        protected override void CheckChildren(object target, TroubleGroup group)
        {
            base.CheckChildren(target, group);

            // A descriptor is tested before a type; either way only its ScriptModule is visited,
            // and any other target gets only the base checks.
            ScriptDescriptor sd = target as ScriptDescriptor;
            if (sd != null)
            {
                VisitChildren(new object[]{sd.ScriptModule}, group);
                return;
            }
            ScriptDescriptorType sdt = target as ScriptDescriptorType;
            if (sdt != null)
            {
                VisitChildren(new object[]{sdt.ScriptModule}, group);
                return;
            }
        }
    }

    //---посетитель помеченного объекта в дереве объектов
    public class TaggedObjectTreeNodeVisitor : ObjectTreeNodeVisitor
    {
        protected override void CheckChildren(object target, TroubleGroup group)
        {
            base.CheckChildren(target, group);
            //---дочерние проверки
            ITaggedObjectTreeNode n = ((ITaggedObjectTreeNode)target);
            ITaggedObject o = n.StoredObject;
            if (o != null)
            {
                LongProcessUI.DoStep(o.ProjectItem.Name + '.' + o.FullName);
                // The order is the object itself, then its tag descriptors, presentations and
                // script descriptors.
                VisitChildren(new object[] { o }, group);//сам объект модуля
                VisitChildren(o.TagDescriptors, group);//дескрипторы тэгов проекта
                VisitChildren(o.Presentations, group);//представления проекта
                VisitChildren(o.ScriptDescriptors, group);//дескрипторы проекта
            }
        }
    }
}
