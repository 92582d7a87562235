/// <summary>
/// Lazily created singleton holding the name of the module last passed to EnterModule, empty until
/// the first call.
/// </summary>
public class ModuleManager
{
    static ModuleManager s_instance;

    public static ModuleManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ModuleManager();
            }
            return s_instance;
        }
    }

    public string current = string.Empty;

    public void EnterModule(string moduleName, bool showAd = true)
    {
        current = moduleName;
    }
}
