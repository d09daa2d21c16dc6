/*
 * On start-up, builds the root frame, makes sure the local to-do database exists with three seed
 * categories, then creates the shared view model and loads its collections, so pages can bind to
 * App.ViewModel from their first navigation.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using MyAssistant.Model;
using MyAssistant.ViewModel;

namespace MyAssistant
{
    public partial class App : Application
    {
        /// <summary>
        /// The seeding step and the view model both use this one string, so they work on the same
        /// database.
        /// </summary>
        public static string DBConnectionString = "Data Source=isostore:/ToDo.sdf";

        public static ToDoViewModel ViewModel { get; private set; }

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();

            // 数据库不存在时创建，并加入默认的分类
            using (ToDoDataContext db = new ToDoDataContext(DBConnectionString))
            {
                if (db.DatabaseExists() == false)
                {
                    db.CreateDatabase();
                    db.Categories.InsertOnSubmit(new ToDoCategory { Name = "Home" });
                    db.Categories.InsertOnSubmit(new ToDoCategory { Name = "Work" });
                    db.Categories.InsertOnSubmit(new ToDoCategory { Name = "Hobbies" });
                    db.SubmitChanges();
                }
            }

            ViewModel = new ToDoViewModel(DBConnectionString);
            // This runs after seeding, so CategoriesList already holds the three default
            // categories on the first run.
            ViewModel.LoadCollectionsFromDatabase();
        }
    }
}
