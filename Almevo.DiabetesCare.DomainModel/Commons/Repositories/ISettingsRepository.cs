/*
 * Stores and reads string settings by key; one GetKey overload takes an extra default argument.
 */
using System;

namespace Almevo.DiabetesCare.Commons.Repositories
{
    public interface ISettingsRepository
    {
        void SetKey(String key, String value);

        String GetKey(String key);

        String GetKey(String key, String @default);
    }
} 
