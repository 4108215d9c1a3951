using System.Windows;

namespace OrnamentWord {
    /// <summary>
    /// App.xaml についてのインタラクション ロジック
    /// </summary>
    public partial class App : Application {
    }
}
