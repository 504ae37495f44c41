// Stand-in for the A/B testing SDK's feature base (AbstractFeature): the stand-in puts the player in
// every test, so ApplyAll applies each of the game's features.
using System;
using System.Linq;
using System.Reflection;

public abstract class AbstractFeature
{
    public abstract void OnApplyTesting();

    // Host member (not SDK API): creates every non-abstract AbstractFeature subclass in the loaded
    // assemblies and calls its OnApplyTesting.
    public static void ApplyAll()
    {
        Assembly stubs = typeof(AbstractFeature).Assembly;
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly != stubs && !assembly.GetReferencedAssemblies().Any(a => a.Name == stubs.GetName().Name))
                continue;
            foreach (Type type in assembly.GetTypes())
                if (type.IsSubclassOf(typeof(AbstractFeature)) && !type.IsAbstract)
                    ((AbstractFeature)Activator.CreateInstance(type)).OnApplyTesting();
        }
    }
}
