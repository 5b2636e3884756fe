/// <summary>
/// Research node prop whose research id is set in the editor.
/// </summary>
public class ResearchNodeBehaviour : PropBehaviour
{
    public ResearchId editorOnly_researchId = ResearchId.Pipes;
    public ResearchNodeBehaviour() : base(PropPrototypeId.ResearchNode) { }
}
