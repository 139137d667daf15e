using System.Collections.Generic;
using System.Text;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Контейнер тегов WebTec
    /// </summary>
    public class WTTagsContainer
    {

        /// <summary>
        /// создает экземпляр класса со свойства, заполненными переданными параметрами
        /// </summary>
        /// <param name="id">идентификатор контейнера</param>
        /// <param name="name">имя контейнера, текстового описания</param>
        /// <param name="parent">родительский контейнер</param>
        /// <param name="children">списка детей</param>
        public WTTagsContainer(int id,
            string name,
            WTTagsContainer parent = null,
            IEnumerable<WTTagsContainer> children = null)
        {
            // Id and Name are fixed after construction, while Parent and Children stay settable so
            // a tree can be linked after its nodes are built.
            this.Id = id;
            this.Name = name;
            this.Parent = parent;
            // The children are copied into a new list, so later changes to the caller's sequence
            // do not reach this container. A null sequence gives an empty list.
            this.Children = new List<WTTagsContainer>(children ?? new WTTagsContainer[0]);
        }
        /// <summary>
        /// Идентификатор контейнера
        /// </summary>
        public int Id { get; private set; }
        /// <summary>
        /// Имя контейнера
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Родительский контейнер
        /// </summary>
        public WTTagsContainer Parent { get; set; }
        /// <summary>
        /// Список дочерних контейнеров
        /// </summary>
        public List<WTTagsContainer> Children { get; set; }

        /// <summary>
        /// Возвращает строковое представление
        /// </summary>
        /// <returns>строка с id и названием</returns>
        public override string ToString()
        {
            // Example: Id 5 and Name "Pumps" give "5_Pumps"; a null Name gives "5_".
            StringBuilder builder = new StringBuilder();
            builder.Append(this.Id);
            builder.Append("_");
            builder.Append(this.Name);
            return builder.ToString();
        }
    }
}
