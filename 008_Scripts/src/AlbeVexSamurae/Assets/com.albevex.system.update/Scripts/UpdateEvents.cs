/*
 * Concrete serializable UnityEvent types, one per update argument type, so that events carrying
 * process data, progress, operation data, change lists or file metadata arrays can be serialized
 * as fields.
 */
using System;
using UnityEngine.Events;

namespace NordaVan.Albevex
{
    [Serializable]
    public class UpdateProcessDataArgumentEvent : UnityEvent<UpdateProcessData> { }

    [Serializable]
    public class UpdateProcessProgressDataArgumentEvent : UnityEvent<UpdateProcessProgressData> { }

    [Serializable]
    public class UpdateOperationDataArgumentEvent : UnityEvent<UpdateOperationData> { }

    [Serializable]
    public class ChangeListArgumentEvent : UnityEvent<ChangeList> { }

    [Serializable]
    public class FileMetaDataArrayArgumentEvent : UnityEvent<FileMetaData[]> { }
}
