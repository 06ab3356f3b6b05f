/*
 * Caches Resources assets by category and path, loads them synchronously through GetResource or
 * asynchronously through GetResourceAsync, and frees whole categories at once. Two maps are kept:
 * one for loaded assets and one for request objects. Async requests receive the asset map and fill
 * it when their load completes, so both load paths share one cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
public class ResourcesManager : BaseObj
{
    private Dictionary<ResourceCategory, Dictionary<string, IResourceManagerRequest>> resourceRequests = new Dictionary<ResourceCategory, Dictionary<string, IResourceManagerRequest>>();
    
    Dictionary< ResourceCategory,  Dictionary<string,  object>> resources = new Dictionary< ResourceCategory,  Dictionary<string,  object>>();

    /// <summary>
    /// Returns the cached asset if this category already has the path, cast to T; a cached asset of
    /// another type yields null. A failed load logs an error, returns null and is not cached, so
    /// the next call tries again.
    /// </summary>
    public T GetResource<T>(string path, ResourceCategory category ) where T : UnityEngine.Object
    {
        if( ! resources.ContainsKey(category))
        {
            resources.Add(category, new Dictionary<string,  object>());
        }
        
        if (resources[category].ContainsKey(path) )
        {
            return resources[category][path] as T;
        }


        T result = UnityEngine.Resources.Load<T>(path);
        if (result == null)
        {
            Debug.LogError("Resource at path: " + path + " not exist");
            return null;
        }

        resources[category].Add(path, result);

        return result;
    }

   
    
    /// <summary>
    /// With a cached asset, returns a new already-complete request, storing it only if no request
    /// exists for the path. Otherwise reuses a pending request for the same path, or creates and
    /// stores one that loads on its first Subscribe. Reuse casts to
    /// ResourceManagerRequest&lt;T&gt;, so a path first requested with another type gives null.
    /// </summary>
    public ResourceManagerRequest<T> GetResourceAsync<T>(string path, ResourceCategory category) where T : UnityEngine.Object
    {
        if (resources.ContainsKey(category))
        {
            if (resources[category].ContainsKey(path) )
            {
                ResourceManagerRequest<T> request =
                    new ResourceManagerRequest<T>(this.resources, path, category,resources[category][path] as T);

                if (!resourceRequests.ContainsKey(category))
                {
                    resourceRequests.Add(category, new Dictionary<string, IResourceManagerRequest>());
                }

                if (!resourceRequests[category].ContainsKey(path))
                {
                    resourceRequests[category].Add(path, request);
                }

                return request;
            }
        }
        

        if (!resourceRequests.ContainsKey(category))
        {
            resourceRequests.Add(category, new Dictionary<string, IResourceManagerRequest>());
        }

        if (resourceRequests[category].ContainsKey(path))
        {
            return resourceRequests[category][path] as ResourceManagerRequest<T>;
        }

        ResourceManagerRequest<T> asyncResult = new ResourceManagerRequest<T>(this.resources, path,category);
        resourceRequests[category].Add(path, asyncResult);

        return asyncResult;
    }

    /// <summary>
    /// Empties the category's asset cache, then disposes each of its requests, which unloads their
    /// assets, and drops them. Finally runs a garbage collection and unloads unused assets so the
    /// cleared entries can be freed.
    /// </summary>
    public void ClearCategory(ResourceCategory category)
    {
        if (resources.ContainsKey(category))
        {
            resources[category].Clear();
        }
        
        if (resourceRequests.ContainsKey(category))
        {
            foreach (var range in resourceRequests[category])
            {
                range.Value.Dispose();
            }

            resourceRequests.Remove(category);
        }

        GC.Collect();
        UnityEngine.Resources.UnloadUnusedAssets();
    }

    
}
}
