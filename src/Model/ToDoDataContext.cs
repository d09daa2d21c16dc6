/*
 * A LINQ to SQL context that opens the database named by a connection string and exposes to-do
 * items and categories as tables.
 */
using System.Data.Linq;


namespace MyAssistant.Model
{
    public class ToDoDataContext : DataContext
    {
         // 传递数据库连接字符串给Datacontext对象的构造函数
         public ToDoDataContext(string connectionString) : base(connectionString)
        {
        }

        // 将ToDoItem对象关联到数据库中的ToDoItem表
        public Table<ToDoItem> Items;

        // 将ToDoCategory对象关联到数据库中的Category表
        public Table<ToDoCategory> Categories;
    }
}
