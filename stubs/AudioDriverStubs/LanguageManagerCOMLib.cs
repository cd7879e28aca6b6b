// Stand-in for the audio driver's language manager (a COM server shared by its programs), which cannot be had
// here: the current language, kept in memory for this process, and the clients told when it is set.
using System.Collections.Generic;

namespace LanguageManagerCOMLib
{
    /// <summary>
    /// E_NH_LANG_DEFAULT, then each language the program ships a dictionary for.
    /// </summary>
    public enum ENhLanguage
    {
        E_NH_LANG_DEFAULT,
        E_NH_LANG_EN_US,
        E_NH_LANG_FR_FR,
    }

    public interface ILanguageNotificationClient
    {
        void LanguageChanged(ENhLanguage eLanguage);
    }

    public interface ILanguageManager
    {
        void GetNhLanguage(ref ENhLanguage eLanguage);
        void SetNhLanguage(ENhLanguage eLanguage);
        void RegisterNotificationClient(ILanguageNotificationClient client);
        void UnregisterNotificationClient(ILanguageNotificationClient client);
    }

    /// <summary>
    /// Every instance shares the one language setting, as the COM server's clients do.
    /// </summary>
    public class LanguageManagerCOMClass : ILanguageManager
    {
        static readonly object s_lock = new object();
        static ENhLanguage s_language = ENhLanguage.E_NH_LANG_DEFAULT;
        static readonly List<ILanguageNotificationClient> s_clients = new List<ILanguageNotificationClient>();

        public void GetNhLanguage(ref ENhLanguage eLanguage)
        {
            lock (s_lock)
            {
                eLanguage = s_language;
            }
        }

        public void SetNhLanguage(ENhLanguage eLanguage)
        {
            ILanguageNotificationClient[] clients;
            lock (s_lock)
            {
                s_language = eLanguage;
                clients = s_clients.ToArray();
            }
            foreach (ILanguageNotificationClient client in clients)
            {
                client.LanguageChanged(eLanguage);
            }
        }

        public void RegisterNotificationClient(ILanguageNotificationClient client)
        {
            lock (s_lock)
            {
                s_clients.Add(client);
            }
        }

        public void UnregisterNotificationClient(ILanguageNotificationClient client)
        {
            lock (s_lock)
            {
                s_clients.Remove(client);
            }
        }
    }
}
