/*
 * Declares access to a user list and a current user, plus Load and Save.
 */
using System.Collections.Generic;

namespace Velterel.Model
{
    public interface IUsersModel
    {
        void Load();
        int GetUsersCount();
        List<User> GetUsers();
        void SetCurrentUser(User user);
        User GetCurrentUser();
        void CopyStatsFromDefaultIfMustAndRemoveDefault();
        void Save();
    }
}
