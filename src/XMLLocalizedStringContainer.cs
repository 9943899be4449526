using System.Collections.Generic;

/// <summary>
/// Root of localized_texts/LStrings.xml as read by XmlSerializer in LocalizationManager.
/// </summary>
public class XMLLocalizedStringContainer
{
    public List<XMLLocalizedStringNode> xmlLocalizedStringNodes;
}
