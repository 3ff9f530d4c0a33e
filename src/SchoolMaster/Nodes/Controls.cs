// 事件文件引用的控件命名空间; 其中没有被用到的类型
namespace SchoolMaster.Nodes.Controls
{
}
