/*
 * Dictionary whose indexer reads only existing keys, throwing an exception that names a missing
 * key, and writes by adding.
 */
using System;
using System.Collections.Generic;

public class newdic<TKey, TValue> : Dictionary<TKey, TValue>
{
    public new TValue this[TKey key]
    {
        get
        {
            if (this.ContainsKey(key))
                return base[key];//base[key]长仨，this[key]无限循环
            else
                throw new Exception("内容中不存在这个自定义属性：" + key);
        }
        set
        {
            // Adds rather than assigns, so setting a key that already exists throws.
            this.Add(key, value);
        }
    }
}
