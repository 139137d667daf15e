using System;
using System.Reflection;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel
{
   ///<summary>
   /// Консистентности модели объекта.
   ///</summary>
   public sealed class ObjectModelConsistency
   {
      /// <summary>
      /// Only static members are used, so the private constructor keeps the class from being
      /// created.
      /// </summary>
      private ObjectModelConsistency()
      {
      }

      /// <summary>
      /// Dispatches on the runtime kinds of both arguments: tree nodes are checked with their
      /// subtrees and ancestors, and anything else is checked by its provided type only.
      /// </summary>
      public static bool Check(object parent, object child)
      {
         if (parent == null)
            throw new ArgumentNullException("parent", Strings.Name_is_null);
         if (child == null)
            throw new ArgumentNullException("child", Strings.Name_is_null);
         
         bool result;
         ObjectTreeNode parentAsNode = parent as ObjectTreeNode;
         ObjectTreeNode childAsNode = child as ObjectTreeNode;
         ITaggedObjectTreeNode parentAsTaggedNode = parent as ITaggedObjectTreeNode;
         ITaggedObjectTreeNode      childAsTaggedNode = child as ITaggedObjectTreeNode;
         // A tagged child always reaches a node overload. If the parent is not tagged, the parent
         // is checked by its own type rather than walked up through its ancestors.
         if (childAsTaggedNode != null)
         {
            if (parentAsTaggedNode != null)
               result = Check(parentAsNode, childAsNode);
            else 
               result =Check(parent, childAsNode);
         }
		 else if(childAsNode != null)
         {
            if (parentAsNode != null)
                result = Check(parentAsNode, childAsNode);
            else
                result = Check(parent, childAsNode);
        }
		else
			result = Check(TypeProvider.GetType(parent), TypeProvider.GetType(child));
		return result;
      }

      ///<summary>
      /// Проверяет консистентность родителя и дочернего узла с учетом динамической
      /// присоединяемости поддеревьев
      ///</summary>
      ///<param name="parent">Узел-родитель</param>
      ///<param name="child">Дочерний узел</param>
      ///<returns>Если проверка прошла успешно, то <see cref="true"/>, иначе <see cref="false"/></returns>
      ///<exception cref="ArgumentNullException">Либо <paramref name="parent"/> либо
      ///<paramref name="child"/> есть <see cref="null"/></exception>
      public static bool Check(ObjectTreeNode parent, ObjectTreeNode child)
      {
         if (parent == null)
            throw new ArgumentNullException("parent", Strings.Name_is_null);
         if (child == null)
            throw new ArgumentNullException("child", Strings.Name_is_null);

         bool result = false;
         while (parent != null)
         {
            // The cast to object makes sure the subtree overload runs here rather than this method
            // calling itself.
            result = Check((object)parent, child);
            if (!result)
               break;
            parent = parent.Parent;
         }
         // Parent is never null here, so the loop runs at least once and the result always comes
         // from a real check.
         return result;
      }

      ///<summary>
      /// Проверяет консистентность родителя и дочернего узла, включая таков же проверки всех дочерних 
      /// узлов для <paramref name="child"/>
      ///</summary>
      ///<param name="parent">Узел-родитель</param>
      ///<param name="child">Дочерний узел</param>
      ///<returns>Если проверка прошла успешно, то <see cref="true"/>, иначе <see cref="false"/></returns>
      ///<exception cref="ArgumentNullException">Либо <paramref name="parent"/> либо
      ///<paramref name="child"/> есть <see cref="null"/></exception>
      public static bool Check(object parent, ObjectTreeNode child)
      {
         if (parent == null)
            throw new ArgumentNullException("parent", Strings.Name_is_null);
         if (child == null)
            throw new ArgumentNullException("child", Strings.Name_is_null);

         // проверяем сначала саму проверяемую вершину дерева
         bool result = Check(TypeProvider.GetType(parent), TypeProvider.GetType(child)) ||
         Check(parent.GetType(), TypeProvider.GetType(child)) ||
         Check(parent.GetType(), child.GetType());
         // если ок, проверяем остальных детей
         if (result)
         {
            // Each descendant is checked against the same parent, not against its own parent node.
            // Every node in the subtree must therefore be an allowed child of the parent.
            for(int i = 0; i< child.Nodes.Count; i++)
            {
               result = Check(parent, child.Nodes[i]);
               if (!result)
                  break;
            }
         }
         return result;
      }

      ///<summary>
      /// Проверяет консистентность узла <paramref name="parent"/> и дочернего объекта <paramref name="child"/>
      /// с учетом присоединяемых поддеревьев
      ///</summary>
      ///<param name="parent">Родительский узел</param>
      ///<param name="child">Дочерний объект</param>
      ///<exception cref="ArgumentNullException">Один из параметров равен <see cref="null"/></exception>
      ///<returns><see cref="true"/> - если проверка прошла успешно, <see cref="false"/> - если не прошла</returns>
      public static bool Check(ObjectTreeNode parent, MemberInfo child)
      {
         if (parent == null)
            throw new ArgumentNullException("parent", Strings.Name_is_null);
         if (child == null)
            throw new ArgumentNullException("child", Strings.Name_is_null);

         bool result = false;
         while (parent != null)
         {
            // Every ancestor must accept the child, by its provided type or by its runtime type.
            // An empty chain is not possible because parent starts non-null.
            result = Check(TypeProvider.GetType(parent), child) ||
               Check(parent.GetType(), child);
            if (!result)
               break;
            parent = parent.Parent;
         }
         return result;
      }

      ///<summary>
      /// Принимает потенциальных родителя и потомка и проверяет возможность их взаимодействия
      /// в контексте их прямой привязки. Для того, чтобы проверить взаимодействие узлов,
      /// следует передать типы этих узлов.
      ///</summary>
      ///<param name="parent">Родительский объект-узел</param>
      ///<param name="child">Дочерний объект-узел</param>
      ///<returns><see cref="true"/> - если проверка прошла успешно, <see cref="false"/> - если нет</returns>
      ///<exception cref="ArgumentNullException">Есть есть или <paramref name="parent"/> или 
      ///<paramref name="child"/> есть <see cref="null"/></exception>
      public static bool Check(Type parent, Type child)
      {
         if (parent == null)
            throw new ArgumentNullException("parent", Strings.Name_is_null);
         if (child == null)
            throw new ArgumentNullException("child", Strings.Name_is_null);

         // Both sides must agree: the child must list a parent type that the parent is assignable
         // to, and the parent must list a child type that the child is assignable to. A type with
         // no markers on either side is never valid.
         return IsValidParent(child, parent) && IsValidChild(parent, child);
      }

      ///<summary>
      /// Проверяет, является ли допустимым родителем для узла <paramref name="child"/> - <paramref name="parent"/>
      ///</summary>
      ///<exception cref="ArgumentNullException">Если аргументы равны <see cref="null"/></exception>
      public static bool IsValidParent(MemberInfo child, Type parent)
      {
         if (parent == null)
            throw new ArgumentNullException("parent", Strings.Name_is_null);
         if (child == null)
            throw new ArgumentNullException("child", Strings.Name_is_null);

         Type[] types = GetValidParents(child);
         foreach(Type type in types)
         {
            // Assignability lets a marker name a base class or an interface, so any subtype of it
            // matches.
            if (type.IsAssignableFrom(parent))
               return true;
         }
         return false;
      }

      ///<summary>
      /// Проверяет, является ли узел <paramref name="child"/> допустимым дочерним узлом для
      /// узла <paramref name="parent"/>
      ///</summary>
      ///<exception cref="ArgumentNullException">Если аргументы равны <see cref="null"/></exception>
      public static bool IsValidChild(MemberInfo parent, Type child)
      {
         if (parent == null)
            throw new ArgumentNullException("parent", Strings.Name_is_null);
         if (child == null)
            throw new ArgumentNullException("child", Strings.Name_is_null);

         Type[] types = GetValidChilds(parent);
         foreach (Type type in types)
         {
            if (type.IsAssignableFrom(child))
               return true;
         }
         return false;
      }

      /// <summary>
      /// ValidParentAttribute is not inherited, so a subclass gets no parents from its base class.
      /// It must declare its own parents, or every check against it fails.
      /// </summary>
      private static Type[] GetValidParents(MemberInfo t)
      {
         ValidParentAttribute[] parents = 
            (ValidParentAttribute[]) Attribute.GetCustomAttributes(t, typeof (ValidParentAttribute));

         var result = new Type[parents.Length];
         for(int i =0; i<result.Length; i++)
            result[i] = parents[i].ValidParent;
         return result;
      }

      /// <summary>
      /// ValidChildAttribute is inherited, so subclasses accept the same children as their base
      /// class plus any they add.
      /// </summary>
      private static Type[] GetValidChilds(MemberInfo t)
      {
         ValidChildAttribute[] childs = (ValidChildAttribute[]) Attribute.GetCustomAttributes(t, typeof (ValidChildAttribute));
         var result = new Type[childs.Length];
         for(int i =0; i<result.Length; i++)
            result[i] = childs[i].ValidChild;
         return result;
      }
   }
}
