using Solmevio.XML;

/// <summary>
/// One entry of the TutorialTriggers file.
/// </summary>
public class TutorialTriggerData : BaseXMLData
{
}
