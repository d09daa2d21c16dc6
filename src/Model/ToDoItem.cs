using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace MyAssistant.Model
{
    /// <summary>
    /// 待办事项：名称、优先级和所属分类
    /// </summary>
    [Table]
    public class ToDoItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ToDoItemId { get; set; }

        [Column]
        public string ItemName { get; set; }

        // 1、2、3 分别显示为红、黄、绿，null 显示为白色
        [Column]
        public int? Priority { get; set; }

        [Column]
        internal int _categoryId;

        private EntityRef<ToDoCategory> _category;

        [Association(Storage = "_category", ThisKey = "_categoryId", OtherKey = "Id", IsForeignKey = true)]
        public ToDoCategory Category
        {
            get { return _category.Entity; }
            set
            {
                _category.Entity = value;
                if (value != null)
                {
                    // The key is copied at assignment, so a category must already have its Id
                    // before it is assigned, and assigning null leaves the old key in place.
                    _categoryId = value.Id;
                }
            }
        }
    }
}
