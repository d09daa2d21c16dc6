/*
 * Keeps one data context open for its whole life: LoadCollectionsFromDatabase must run before
 * AddToDoItem, which writes the item to the database and then appends it to AllToDoItems so bound
 * lists see it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MyAssistant.Model;

namespace MyAssistant.ViewModel
{
    /// <summary>
    /// 待办事项的视图模型：从数据库读出任务和分类，新任务写入数据库
    /// </summary>
    public class ToDoViewModel
    {
        private ToDoDataContext toDoDB;

        public ToDoViewModel(string toDoDBConnectionString)
        {
            toDoDB = new ToDoDataContext(toDoDBConnectionString);
        }

        public ObservableCollection<ToDoItem> AllToDoItems { get; private set; }

        public List<ToDoCategory> CategoriesList { get; private set; }

        // 优先级：1 红、2 黄、3 绿
        public List<int> PriorityList { get; private set; }

        public void LoadCollectionsFromDatabase()
        {
            // AllToDoItems stays null until this runs, so an AddToDoItem call made earlier would
            // insert the row and then throw.
            AllToDoItems = new ObservableCollection<ToDoItem>(from ToDoItem todo in toDoDB.Items select todo);
            CategoriesList = toDoDB.Categories.ToList();
            PriorityList = new List<int> { 1, 2, 3 };
        }

        public void AddToDoItem(ToDoItem newToDoItem)
        {
            toDoDB.Items.InsertOnSubmit(newToDoItem);
            toDoDB.SubmitChanges();
            // The item is added to the list only after SubmitChanges succeeds, so a failed save
            // leaves the list unchanged.
            AllToDoItems.Add(newToDoItem);
        }
    }
}
