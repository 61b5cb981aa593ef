// Stand-in for MelonLoader, the loader that hosts the mod in the game: only what the mod calls.
using System;

namespace MelonLoader
{
    public abstract class MelonMod
    {
        public MelonLogger.Instance LoggerInstance = new MelonLogger.Instance();

        public virtual void OnInitializeMelon()
        {
        }

        public virtual void OnUpdate()
        {
        }
    }

    public static class MelonLogger
    {
        public class Instance
        {
            public void Msg(string text)
            {
                Console.WriteLine(text);
            }

            public void Error(string text)
            {
                Console.WriteLine("[ERROR] " + text);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class MelonInfoAttribute : Attribute
    {
        public readonly Type SystemType;

        /// <summary>
        /// This stub keeps only the type, while MelonLoader's attribute also keeps the name,
        /// version and author.
        /// </summary>
        public MelonInfoAttribute(Type type, string name, string version, string author)
        {
            SystemType = type;
        }
    }
}
