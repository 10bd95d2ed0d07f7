-- The plainest data that lets every screen work on a new database. The administrator logs in as
-- admin / admin; the password column holds the SHA-256 of the password, as Encrypt.GetSHA256 makes it,
-- which the login still accepts until the password is changed and stored salted (Encrypt.HashPassword).

INSERT INTO users (username, name, email, phone, role, password, is_active) VALUES
('admin', 'Administrador', 'admin@hotel.local', '5550000001', 'Administrador', '8c6976e5b5410415bde908bd4dee15dfb167a9c873fc4bb8a81f6f2ab448a918', 1),
('revisor', 'Revisor', 'revisor@hotel.local', '5550000002', 'Revisor', 'd585bbba3e6e3ac44671ea49761694edefb582c65a271909a2ddfdb7324ccac1', 1);

INSERT INTO settings (field_name, field_description, value, default_value) VALUES
('HOTEL_HEADER', 'Encabezado de los documentos impresos', 'Hotel\r\nAvenida Principal 100, Centro\r\nTel. 000 000 0000', 'Hotel'),
('USER_ROLE', 'Rol de usuario', 'Administrador', 'Administrador'),
('USER_ROLE', 'Rol de usuario', 'Recepcionista', 'Recepcionista'),
('USER_ROLE', 'Rol de usuario', 'Revisor', 'Revisor'),
('SERVICE_TYPE', 'Tipo de servicio', 'Cuarto', 'Cuarto'),
('SERVICE_TYPE', 'Tipo de servicio', 'Servicio', 'Servicio'),
('SERVICE_TYPE', 'Tipo de servicio', 'Deposito', 'Deposito');

INSERT INTO services (name, type, notes, cost_imss, cost_tourist, cost_courtesy) VALUES
('Sencilla', 'Cuarto', 'Una cama matrimonial', 500, 700, 0),
('Doble', 'Cuarto', 'Dos camas matrimoniales', 650, 900, 0),
('Plancha', 'Servicio', 'Plancha y burro', 50, 50, 0),
('Cobertor', 'Servicio', 'Cobertor adicional', 30, 30, 0),
('Valet parking', 'Servicio', 'Estacionamiento con valet', 100, 150, 0),
('Persona adicional', 'Servicio', 'Cargo por persona adicional', 150, 200, 0),
('Depósito', 'Deposito', 'Depósito reembolsable por habitación', 500, 500, 0);

INSERT INTO rooms (service_id, room_number, floor, capacity, status, notes) VALUES
(1, '101', '1', 2, 'Disponible', ''),
(1, '102', '1', 2, 'Disponible', ''),
(1, '103', '1', 2, 'Disponible', ''),
(2, '201', '2', 4, 'Disponible', ''),
(2, '202', '2', 4, 'Disponible', ''),
(2, '203', '2', 4, 'Disponible', '');
