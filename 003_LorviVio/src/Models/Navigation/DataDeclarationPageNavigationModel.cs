namespace LorviVio.Models.Navigation;

public class DataDeclarationPageNavigationModel
{
    /// <summary>
    /// True opens the data declaration read-only, without the accept controls.
    /// </summary>
    public bool IsViewing { get; set; }
}
