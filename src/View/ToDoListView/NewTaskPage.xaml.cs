/*
 * Collects a name, category and priority for a new to-do item, hands the item to the shared view
 * model, and returns to the previous page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using MyAssistant.Model;

namespace MyAssistant.View.ToDoListView
{
    public partial class NewTaskPage : PhoneApplicationPage
    {
        // 构造函数
        public NewTaskPage()
        {
            InitializeComponent();
            // Binds the page to the same shared view model that receives the new item.
            this.DataContext = App.ViewModel;
        }

        // “取消”按钮
        private void appBarCancelButton_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        // “确定”按钮
        private void appBarOkButton_Click(object sender, EventArgs e)
        {
            // An empty name shows a message and keeps the page open.
            if (newTaskNameTextBox.Text.Length > 0)
            {
                ToDoItem newTodo = new ToDoItem
                {
                    ItemName = newTaskNameTextBox.Text,
                    Category = (ToDoCategory)categoriesListPicker.SelectedItem,
                    Priority = (int)priorityListPicker.SelectedItem
                };
                App.ViewModel.AddToDoItem(newTodo);
                // The page returns only when there is history; the item is added either way.
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            else
            {
                MessageBox.Show("please input you list content");
            }

        }
    }
}
