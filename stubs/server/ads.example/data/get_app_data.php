{"iap": "1", "version": "4", "apps": [
{"package": "com.example.puzzle", "installpriority": "1", "cppriority": "3"},
{"package": "com.example.tiny", "installpriority": "0", "cppriority": "5"},
{"package": "com.example.installed", "installpriority": "9", "cppriority": "9"},
{"package": "com.example.cards", "installpriority": "3", "cppriority": "1"}
]}
