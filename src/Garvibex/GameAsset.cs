/*
 * Wraps a loaded Unity object that is fixed at construction and read through Asset, next to a
 * public Count that callers change themselves.
 */
using UnityEngine;
using System;
namespace Garvibex
{
    public class GameAsset
    {
        private UnityEngine.Object m_Asset;

        public int Count;

        public GameAsset(UnityEngine.Object obj)
        {
            m_Asset = obj;
        }

        public UnityEngine.Object Asset
        {
            get
            {
                return m_Asset;
            }
        }
    }
}
