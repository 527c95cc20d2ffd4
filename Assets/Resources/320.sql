CREATE TABLE CacheRecord (Id TEXT PRIMARY KEY, Destination TEXT)

CREATE TABLE TourCacheLink (TourId INTEGER, CacheRecordId TEXT, PRIMARY KEY (TourId, CacheRecordId))

CREATE TABLE TourStateRecord (TourId INTEGER PRIMARY KEY, IsOffline INTEGER, Updated TEXT)
