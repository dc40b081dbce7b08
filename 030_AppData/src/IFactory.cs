/*
 * Creates an object given a System.Type as its context.
 */
using System;

namespace App.Data
{
    public interface IFactory
    {
        object Create(System.Type contextType);
    }
}
