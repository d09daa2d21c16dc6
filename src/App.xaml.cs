using System.Windows;
using Microsoft.Phone.Controls;
using MyAssistant.Model;
using MyAssistant.ViewModel;

namespace MyAssistant
{
    public partial class App : Application
    {
        // 待办事项数据库的连接字符串
        public static string DBConnectionString = "Data Source=isostore:/ToDo.sdf";

        private static ToDoViewModel viewModel;

        // 各页面共用的待办事项视图模型
        public static ToDoViewModel ViewModel
        {
            get { return viewModel; }
        }

        // 应用程序的根框架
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

            viewModel = new ToDoViewModel(DBConnectionString);
            viewModel.LoadCollectionsFromDatabase();
        }
    }
}
