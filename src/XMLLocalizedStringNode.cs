/// <summary>
/// One text of LStrings.xml: its unique id and its value in each language. LocalizationManager
/// reads the language fields by name, so each must stay a public field named by its code.
/// </summary>
public class XMLLocalizedStringNode
{
    public string id;
    public string en;
    public string de;
    public string fr;
    public string es;
    public string pt;
    public string it;
    public string ru;
}
