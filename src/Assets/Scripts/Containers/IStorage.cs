/*
 * Contract for a storage of Cell slots: a selected cell, lookup by ThingType, clearing with an
 * optional hardReset flag, resizing, and Action callbacks passed to Listen and Unlisten beside a
 * parameterless Fire.
 */
using System;
using Containers.Models;
using Things.Models;

namespace Containers
{
    public interface IStorage
    {
        string Uid { get; }
        Cell[] Cells { get; }
        Cell Selected { get; }
        int Length { get; }

        Cell Find(ThingType kind);
        void Clear(bool hardReset = false);
        void Listen(Action callback);
        void Unlisten(Action callback);
        void Fire();
        void Resize(int value);
    }
}
