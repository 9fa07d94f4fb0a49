using System.Collections.Generic;

/// <summary>
/// A button that passes itself to its click handler, carrying strings for it to read.
/// </summary>
public class ParameterizedButton : UGUIButton
{
	public List<string> parameterNameList = new List<string> { string.Empty, string.Empty };
}
