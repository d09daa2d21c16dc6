using System.Data.Linq.Mapping;

namespace MyAssistant.Model
{
    /// <summary>
    /// 待办事项的分类
    /// </summary>
    [Table]
    public class ToDoCategory
    {
        /// <summary>
        /// The database sets Id on SubmitChanges; a new category has 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Name { get; set; }
    }
}
