using System.Collections.Generic;

/// <summary>
/// 窗体管理: 记录打开的面板与弹窗, 有窗体打开时时间暂停
/// </summary>
public class FormManager
{
	private static FormManager _instance;

	public static FormManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new FormManager();
			return _instance;
		}
	}

	private HashSet<object> _open_forms = new HashSet<object>();

	/// <summary>
	/// 新的一局: 清空记录
	/// </summary>
	public void Init()
	{
		_open_forms.Clear();
	}

	/// <summary>
	/// 窗体打开 (重复打开只记一次)
	/// </summary>
	public void Open(object form)
	{
		_open_forms.Add(form);
	}

	/// <summary>
	/// 窗体关闭 (未打开的忽略)
	/// </summary>
	public void Close(object form)
	{
		_open_forms.Remove(form);
	}

	/// <summary>
	/// 是否有窗体打开
	/// </summary>
	public bool CheckOpen()
	{
		return _open_forms.Count > 0;
	}
}
