[["7", "2026-12-01", "com.example.installed"]]
