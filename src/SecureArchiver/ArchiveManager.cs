namespace SecureArchiver { public class ArchiveManager {} }
