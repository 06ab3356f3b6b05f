/*
 * A load request for one Resources asset that callers subscribe to. If the asset is already known,
 * subscribers are called at once; otherwise the first subscriber starts an asynchronous load, and
 * all subscribers are called together when it finishes. On completion the asset is recorded in the
 * shared category-to-path cache passed in by the creating manager, so later lookups find it
 * without loading.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
    using UnityEngine;

    public class ResourceManagerRequest<T> : IResourceManagerRequest where T : UnityEngine.Object
    {
        private ResourceRequest request;
        private bool isComplete;
        private T asset;
        private string path;
        private ResourceCategory _category;

        /// <summary>
        /// The same dictionary instance as the manager's cache, so writes made here are visible
        /// there.
        /// </summary>
        Dictionary<ResourceCategory, Dictionary<string,  object>> _resources;

        private event Action<T> OnRequestComplete;

        public ResourceManagerRequest(Dictionary<ResourceCategory, Dictionary<string,  object>> resources, string assetPath, ResourceCategory category)
        {
            this.path = assetPath;
            this._category = category;
            this._resources = resources;
        }

        public ResourceManagerRequest( Dictionary<ResourceCategory, Dictionary<string,  object>> resources,  string assetPath, ResourceCategory category, T preloadedAsset)
        {
            this.path = assetPath;
            this._category = category;
            this.asset = preloadedAsset;
            this.isComplete = true;
            this._resources = resources;
        }

        /// <summary>
        /// Only the first subscriber before completion starts LoadAsync; later ones just join the
        /// event.
        /// </summary>
        public void Subscribe(Action<T> action)
        {
            if (this.isComplete)
            {
                action.Invoke(this.asset);
            }
            else
            {
                this.OnRequestComplete += action;

                if (this.request == null)
                {

                    this.request = Resources.LoadAsync<T>(this.path);
                    this.request.completed += this.RequestCompleteAction;
                }
            }
        }

        private void RequestCompleteAction(AsyncOperation operation)
        {
            if (this.request == null)
            {
                return;
            }
            
                // Keeps an asset already present instead of the loaded one.
                if( asset == null)
                this.asset = this.request.asset as T;
            
                  
            this.isComplete = true;
            // Subscribers run before the cache is updated; the event is then cleared so each
            // subscriber runs only once.
            this.OnRequestComplete.Invoke(this.asset);
            this.OnRequestComplete = null;
            this.request.completed -= this.RequestCompleteAction;

            if (!_resources.ContainsKey(_category))
            {
                _resources.Add( _category, new Dictionary<string,  object>()); 
            }
            
            // An existing cache entry for the path wins over this asset.
            if (!_resources[_category].ContainsKey(path))
            {
                _resources[_category].Add(path, asset);
            }
        }

        /// <summary>
        /// Unloads the asset and resets the request to an empty, incomplete state with the path
        /// cleared.
        /// </summary>
        public void Dispose()
        {
            this.request = null;
            this.isComplete = false;
            Resources.UnloadAsset(this.asset);
            this.asset = null;
            this.path = null;
            this.OnRequestComplete = null;
        }
    }
}
