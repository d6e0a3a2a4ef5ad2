using System;
using System.Windows.Input;

namespace ZalvaNex.Controls.DataModel
{
    ///<summary>列表项：显示 Header，可执行 Command</summary>
    public interface IListItemModel
    {
        object Header { get; set; }
        ICommand Command { get; set; }
        bool CanExecuteCommand { get; set; }
    }

    public class ListItemModel : IListItemModel
    {
        public object Header { get; set; }
        public ICommand Command { get; set; }
        public bool CanExecuteCommand { get; set; }

        ///<summary>可编辑下拉框中显示 Header 的文本</summary>
        public override string ToString()
        {
            return Header == null ? "" : Header.ToString();
        }
    }

    ///<summary>执行委托的命令；canExecute 为 null 时总可执行</summary>
    public class ActionCommand : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public ActionCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
